/*
 * Joystick cast state for actions that hit all targets at once. One frame after start, every entry
 * in actionTargets is highlighted through its child TargetInstance, and a select release casts on
 * the whole list.
 */
using UnityEngine;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "MultipleTargetsCastStateJoystickAction", menuName = "Data/Battle/Actions/MultipleTargetsCastStateJoystickAction")]
    public class MultipleTargetsCastStateJoystickAction : NoTargetSelectionCastStateJoystickAction
    {
        protected override void HighlightTargets()
        {
            for (int i = 0; i < actionTargets.Count; i++)
            {
                TargetInstance targetInstance = actionTargets[i].GetComponentInChildren<TargetInstance>();
                targetInstance.OnMouseOver();
            }
        }
        protected override void CastAction()
        {
            AllTargetsCastAction();
        }
    }
}
