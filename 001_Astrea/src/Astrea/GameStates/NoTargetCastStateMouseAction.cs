/*
 * Mouse cast state that casts the action without any target when a click lands inside the cast
 * range.
 */
using UnityEngine;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "NoTargetCastStateMouseAction", menuName = "Data/Battle/Actions/NoTargetCastStateMouseAction")]
    public class NoTargetCastStateMouseAction : NoTargetSelectionCastStateMouseAction
    {
        protected override void CastAction()
        {
            NoTargetCastAction();
        }
    }
}
