/*
 * Mouse cast state that, once a click lands inside the cast range, casts the action on every entry
 * of actionTargets at once.
 */
using UnityEngine;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "MultipleTargetsCastStateMouseAction", menuName = "Data/Battle/Actions/MultipleTargetsCastStateMouseAction")]
    public class MultipleTargetsCastStateMouseAction : NoTargetSelectionCastStateMouseAction
    {
        protected override void CastAction()
        {
            AllTargetsCastAction();
        }
    }
}
