/*
 * Joystick cast state whose select release casts the action without a target, using only its
 * modified action value.
 */
using UnityEngine;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "NoTargetCastStateJoystickAction", menuName = "Data/Battle/Actions/NoTargetCastStateJoystickAction")]
    public class NoTargetCastStateJoystickAction : NoTargetSelectionCastStateJoystickAction
    {
        protected override void CastAction()
        {
            NoTargetCastAction();
        }
    }
}
