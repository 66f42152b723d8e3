/*
 * Handles mouse clicks in the choose-dice state. With nothing held, clicking inside an action
 * instance other than the one that started this state makes it follow the mouse. While one is
 * held, clicking a cast-space slot drops it there, and any other click, or a click that hits
 * nothing valid, stops it following.
 */
using GalreNia.Variables;
using System;
using UnityEngine;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "ChooseDiceStateMouseAction", menuName = "Data/Battle/Actions/ChooseDiceStateMouseAction")]
    public class ChooseDiceStateMouseAction : Action
    {
        #region Private Variables

        [Header("Action Instance Reference")]
        [SerializeField] private ActionInstanceReference actionInstanceReference;

        #endregion
        public override void Execute(float d)
        {
            inputManager.MouseInput((GameObject gameObject) =>
            {
                // actionInstance is the instance currently held; null means nothing is being
                // dragged.
                if (actionInstance == null)
                {
                    ActionInstance newActionInstance = gameObject.GetComponentInParent<ActionInstance>();
                    if (newActionInstance != null && actionInstanceReference.Value != newActionInstance)
                    {
                        newActionInstance.StartFollowingMouse();
                    }
                }
                else
                {
                    var diceTargetCastSpace = gameObject.GetComponentInParent<DiceTargetCastSpaceInstance>();

                    if (diceTargetCastSpace != null && actionInstance != null)
                    {
                        var diceInstance = actionInstance as DiceInstance;

                        // A dice that is on the hand or already returning after a drag is ignored,
                        // so the click neither drops nor releases it.
                        if (diceInstance.DiceState == DiceState.ReturningToHandAfterDrag || diceInstance.DiceState == DiceState.OnHand) return;

                        // Prepared for the drop, which passes true where the joystick path passes
                        // false, and then the current action is cleared.
                        diceInstance.SetupDiceToStartFollowingMouse();
                        diceTargetCastSpace.ActionDrop(actionInstance as DiceInstance, true);
                        ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(null);
                        return;
                    }
                    else
                    {
                        actionInstance.StopFollowingMouse();
                        Debug.Log("NOT A DICE CAST TARGET SPACE");
                    }
                }
            }, noValidRaycastMouseInputAction, true);
        }

        private System.Action noValidRaycastMouseInputAction => () =>
        {
            if (actionInstance != null)
            {
                actionInstance.StopFollowingMouse();
                Debug.Log("NOT A DICE CAST TARGET SPACE");
            }
            else
            {
                Debug.Log("No UI Object");
            }
        };
    }
}
