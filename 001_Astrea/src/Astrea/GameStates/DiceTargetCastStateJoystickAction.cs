/*
 * Starts the choose-dice flow when a joystick casts a choose-dice action. On entry it stores the
 * held instance in the shared reference and moves it to the placement spot. When that move ends,
 * it selects the action and raises the logic's choose-dice event. Execute is empty, so this state
 * reads no per-frame input.
 */
using Astrea.GameElements;
using DG.Tweening;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "DiceTargetCastStateJoystickAction", menuName = "Data/Battle/Actions/DiceTargetCastStateJoystickAction")]
    public class DiceTargetCastStateJoystickAction : Action
    {
        [SerializeField] private ActionInstanceReference actionInstanceReference;

        public override void OnStartState()
        {
            base.OnStartState();

            actionInstance.OnMouseExit();
            ActionFace actionFace = actionInstance.ActionFace;

            // Stored before the move starts, because the move callback reads the instance back
            // through this reference.
            actionInstanceReference.SetValue(actionInstance);

            if (actionInstance is DiceInstance)
            {
                (actionInstance as DiceInstance).DiceMovement.StartFollowingMouseRotationAnimation();
            }

            ReferenceSingleton<InputManager>.Instance.MoveActionInstanceToDicePlacementCastAction(() =>
            {
                (actionFace.BattleAction as Astrea.BattleActions.ChooseDiceAction).ActionSelected(actionFace.ModifiedActionValue);
                (actionInstanceReference.Value.ActionFace.BattleAction.GetDiceActionLogic(actionInstanceReference.Value.ActionFace.ModifiedActionValue) as DiceActionLogic_ChooseDice).OnChooseDiceStateEvent.Raise();

            });
            // These run at once, not after the move; the callback fires later.
            actionInstance.ActionDroppedOnBattleActionCastSpace();
            ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(null);
        }

        public override void Execute(float d)
        {

        }

    }
}
