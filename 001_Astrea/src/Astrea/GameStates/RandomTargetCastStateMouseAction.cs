/*
 * Mouse cast state for random-target actions that replaces the parent's untargeted cast with a
 * choice. With randomTargetXTimes it keeps the untargeted cast; otherwise it casts on the first
 * entry of actionTargets.
 */
using UnityEngine;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "RandomTargetCastStateMouseAction", menuName = "Data/Battle/Actions/RandomTargetCastStateMouseAction")]
    public class RandomTargetCastStateMouseAction : NoTargetCastStateMouseAction
    {
        [SerializeField] private bool randomTargetXTimes;

        protected override void CastAction()
        {
            if (randomTargetXTimes)
            {
                NoTargetCastAction();
            }
            else
            {
                RandomTargetCastAction();
            }
        }
    }
}
