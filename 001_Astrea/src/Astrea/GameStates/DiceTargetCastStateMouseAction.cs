/*
 * Mouse handling for an action cast by choosing a die or a dice placement. On start it copies the
 * BattleHandler's current action instance into actionInstanceReference and raises the choose-dice
 * logic's event. Each frame the click callback either takes a die that passes the choose-dice
 * checks or takes a DicePlacement, places the action, and clears the current action instance.
 * diceActionLogic_ChooseDice is recomputed from the referenced instance's face on every read, so
 * actionInstanceReference must be set before it is used.
 */
using UnityEngine;
using DG.Tweening;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using Astrea.BattleActions;
using Astrea.GameElements;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "DiceTargetCastStateMouseAction", menuName = "Data/Battle/Actions/DiceTargetCastStateMouseAction")]
    public class DiceTargetCastStateMouseAction : Action
    {
        #region References
        [Header("References")]
        [SerializeField] private ActionInstanceReference actionInstanceReference;
        [SerializeField] private DiceTargetCastSpaceInstancesReference diceTargetCastSpaceInstancesReference;
        [SerializeField] private VoidEvent OnShowChooseDiceSlotCanvas;

        /// <summary>
        /// Evaluated on each read. It yields null when the face's dice logic is not a
        /// DiceActionLogic_ChooseDice.
        /// </summary>
        private DiceActionLogic_ChooseDice diceActionLogic_ChooseDice => actionInstanceReference.Value.ActionFace.BattleAction.GetDiceActionLogic(actionInstanceReference.Value.ActionFace.ModifiedActionValue) as DiceActionLogic_ChooseDice;
        #endregion

        #region Vars
        /// <summary>
        /// Reset on state start. Once it is true, later clicks in this state are ignored by the
        /// callback.
        /// </summary>
        private bool diceSelected;
        #endregion

        public override void OnStartState()
        {
            ActionInstance tempcurrentactionInstance = ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance;
            // Must come before the next line, which reads the logic through this reference.
            actionInstanceReference.SetValue(tempcurrentactionInstance);
            diceActionLogic_ChooseDice.OnChooseDiceStateEvent.Raise();
            diceSelected = false;
        }

        public override void Execute(float d)
        {
            // The third argument is whether an action instance exists, evaluated once per frame at
            // this call.
            inputManager.MouseInput((gameObject) =>
            {
                if (!diceSelected)
                {
                    DiceInstance chosenDice = gameObject.GetComponentInParent<DiceInstance>();

                    if (chosenDice != null)
                    {
                        // Three checks must all pass before a die is taken: its draggable states
                        // must match the logic's ChooseDicesState, its own choose-dice condition
                        // must hold, and it must not be in the Dragged state. Any failure returns
                        // without any effect.
                        if (!chosenDice.CheckPointAndClickDraggableStates(diceActionLogic_ChooseDice.ChooseDicesState))
                        {
                            return;
                        }

                        if (!chosenDice.ChooseDiceStateCheckCondition())
                        {
                            return;
                        }

                        if (chosenDice.DiceState == Astrea.DiceState.Dragged)
                        {
                            return;
                        }

                        OnShowChooseDiceSlotCanvas.Raise();

                        diceSelected = true;
                        ActionFace actionFace = actionInstance.ActionFace;
                        // The first registered cast space receives the die.
                        DiceTargetCastSpaceInstance diceTargetCastSpaceInstanceDropped = diceTargetCastSpaceInstancesReference.diceTargetCastSpaceInstances.First();
                        // ActionSelected and the drop of the die are handed to the input manager's
                        // move of the action instance as a callback rather than run here. The
                        // callback uses the locally captured actionFace and cast space.
                        ReferenceSingleton<InputManager>.Instance.MoveActionInstanceToDicePlacementCastAction(() =>
                        {
                            (actionFace.BattleAction as ChooseDiceAction).ActionSelected(actionFace.ModifiedActionValue);
                            diceTargetCastSpaceInstanceDropped.ActionDrop(chosenDice,false);
                        });
                        // Cleared while the captured actionFace still lets the callback reach the
                        // action.
                        ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(null);

                        // The die is sent toward the cast space position immediately, independent
                        // of the callback above.
                        chosenDice.ChooseDiceStateFirstDiceChosen(diceTargetCastSpaceInstanceDropped.transform.position);

                        actionInstanceReference.Value.ActionDroppedOnBattleActionCastSpace();

                        return;
                    }

                    // A click that hits no die falls through to a DicePlacement check on the
                    // clicked object's children.
                    DicePlacement diceplacement = gameObject.GetComponentInChildren<DicePlacement>();
                    if (diceplacement != null)
                    {
                        ActionFace actionFace = actionInstance.ActionFace;
                        // Unlike the die branch, the action is selected right away here, and its
                        // position is set directly using an adjustment that differs for
                        // DiceInstance and other instances.
                        actionInstanceReference.SetValue(actionInstance);
                       


                        (actionFace.BattleAction as ChooseDiceAction).ActionSelected(actionFace.ModifiedActionValue);

                        actionInstance.ActionDroppedOnBattleActionCastSpace();

                        // set dicerune position on board
                        Vector3 position = ReferenceSingleton<InputManager>.Instance.GetDiceOnTargetCastSpacePositionAdjustment(diceplacement.transform.position, actionInstance is DiceInstance);
                        actionInstance.transform.position = position;

                        ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(null);

                        OnShowChooseDiceSlotCanvas.Raise();

                        return;
                    }

                    // Neither a die nor a placement was hit, so the action stops following the
                    // mouse.
                    actionInstance.StopFollowingMouse();
                    Debug.Log("TARGETSELECTING: Not a target");
                }
            }, noValidRaycastMouseInputAction, actionInstance != null);
        }

        /// <summary>
        /// Builds a new delegate on each access. It stops the action following the mouse when an
        /// action instance exists, and otherwise only logs.
        /// </summary>
        private System.Action noValidRaycastMouseInputAction
        {
            get
            {
                return () =>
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
    }
}
