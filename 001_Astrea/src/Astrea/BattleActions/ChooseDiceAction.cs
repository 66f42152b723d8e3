/*
 * Base for battle actions that work on dice the player selects. DiceSelected and DiceDeselected
 * build diceList, and ActionSelected switches the game to the choose-dice state and clears that
 * list. Subclasses read diceList when they cast. They finish through EndAction and
 * SetDiceInstanceGoBackToOriginalPositionAnimation, which together handle the state changes and
 * returning dice to the tray. The number of dice to select is either a fixed inspector value or
 * the face's modified action value.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using GalreNia;
using Astrea.GameElements;

namespace Astrea.BattleActions
{
    public class ChooseDiceAction : BattleAction
    {
        [Header("Dice To Select")]
        [SerializeField] private bool overrideDiceToSelectAmount;
        public bool OverrideDiceToSelectAmount { get => overrideDiceToSelectAmount; }
        /// <summary>
        /// Read only when overrideDiceToSelectAmount is true; otherwise the amount comes from the
        /// face.
        /// </summary>
        [SerializeField, ShowIf("overrideDiceToSelectAmount")] private int diceToSelectAmount;

        /// <summary>
        /// Runtime-only selection on a shared asset, kept out of serialization. It persists between
        /// casts until ResetVariables clears it.
        /// </summary>
        [System.NonSerialized] protected List<DiceInstance> diceList = new List<DiceInstance>();

        /// <summary>
        /// Accepts every die by default; subclasses override this to restrict which dice count.
        /// </summary>
        public virtual bool CheckCondition(DiceInstance diceInstance)
        {
            return true;
        }

        public virtual void ActionSelected(int amount)
        {
            // The `as` cast gives null if the action's logic is not DiceActionLogic_ChooseDice,
            // and the next line would then throw.
            DiceActionLogic_ChooseDice diceActionLogic_ChooseDice = GetDiceActionLogic() as DiceActionLogic_ChooseDice;
            ReferenceSingleton<GameStateManager>.Instance.SetState(diceActionLogic_ChooseDice.ChooseDicesState, false);
            ResetVariables();
        }

        public virtual void ActionCanceled()
        {

        }

        /// <summary>
        /// Example: with the override off and a face whose modified value is 3, the player selects
        /// 3 dice; with the override on and diceToSelectAmount 2, it is always 2.
        /// </summary>
        public int GetDiceSelectionAmount(ActionFace actionFace)
        {
            if (overrideDiceToSelectAmount)
            {
                return diceToSelectAmount;
            }
            return GetNonOverrideDiceToSelectAmount(actionFace);
        }

        public virtual int GetNonOverrideDiceToSelectAmount(ActionFace actionFace)
        {
            return actionFace.ModifiedActionValue;
        }

        public virtual void ResetVariables()
        {
            diceList.Clear();
        }

        /// <summary>
        /// There is no duplicate check: selecting the same instance twice stores it twice, and each
        /// deselect removes only one occurrence.
        /// </summary>
        public virtual void DiceSelected(DiceInstance diceInstance)
        {
            diceList.Add(diceInstance);
        }

        public virtual void DiceDeselected(DiceInstance diceInstance)
        {
            diceList.Remove(diceInstance);
        }

        /// <summary>
        /// True once the last selected die is removed, which tells the caller to turn off the cast
        /// button.
        /// </summary>
        public virtual bool DiceDeselectedTurnOffCastButton()
        {
            return diceList.Count == 0;
        }

        /// <summary>
        /// Does nothing while the game is already in ChooseDiceOnPoolState or NoInteractionState.
        /// Otherwise it blocks input, and one frame later goes to the actions-queue state if any
        /// action is queued or running, or else to the choose-action state.
        /// </summary>
        protected void CastWithPossibleRandomPurifyAsSecondAction()
        {
            Debug.Log("CastWithPossibleRandomPurifyAsSecondAction - Current State: " + ReferenceSingleton<GameStateManager>.Instance.CurrentState.name);
            
            //ResetNoInteractionStateForFirstAction
            if (ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.ChooseDiceOnPoolState &&
                ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.NoInteractionState)
            {
                //Avoid reentering choose dice on pool state when getting back to choose action state, which would bug it.
                ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();

                //Check if it has an action on the queue
                InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, delegate ()
                {
                    //Checks if a new action was queued by a omen on the item activation
                    if (ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.IsAnyActionOnQueuesOrAnyActionsExecuting())
                    {
                        ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                        return;
                    }
                    ReferenceSingleton<GameStateManager>.Instance.SetChooseActionState();
                });
            }
        }

        /// <summary>
        /// Does nothing when goBackToDiceTray is false. Only the die at index 0 carries the
        /// choose-action transition, so one batch of returning dice tries that transition once
        /// rather than once per die. dontTryToGoToChooseActionState suppresses even that one.
        /// </summary>
        protected void SetDiceInstanceGoBackToOriginalPositionAnimation(bool goBackToDiceTray, int i, DiceInstance diceInstance, System.Action afterGoingBackToOriginalPositionAction = null, bool dontTryToGoToChooseActionState = false)
        {
            if (goBackToDiceTray)
            {
                if (i == 0)
                {
                    diceInstance.GoBackToOriginalPositionAnimation(false, delegate ()
                    {
                        afterGoingBackToOriginalPositionAction?.Invoke();
                        if (!dontTryToGoToChooseActionState)
                        {
                            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState();
                        }
                    });
                }
                else
                {
                    diceInstance.GoBackToOriginalPositionAnimation(false, afterGoingBackToOriginalPositionAction);
                }
            }
        }

        /// <summary>
        /// Keeps the actions-queue state if it is current; otherwise it blocks interaction. With a
        /// tray return, the way back to choose-action comes from the index-0 callback above;
        /// without one, it is tried here after the corruption-update frames.
        /// </summary>
        protected void EndAction(bool goBackToDiceTray)
        {
            if (ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState)
                ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.NoInteractionState);
            if (goBackToDiceTray)
            {
                ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition();
            }
            else
            {
                ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.WaitToUpdateCorruptionFrames);
            }
        }
    }
}
