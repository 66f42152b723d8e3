/*
 * Arranges the player's hand dice in a fanned row, plays the move animation that matches each
 * die's state, and enforces the hand limit. Each UpdateDiceInHandPosition call rebuilds
 * diceInHandAux from the hand holder's list, moves every die in it, and then checks for overflow.
 * Dice past the limit collect in diceToBeDiscardedFromHandLimit, which persists between calls; a
 * flag allows only one discard coroutine in the action queue at a time. That coroutine may trigger
 * boost purification and then raises the discard event for the overflow dice. Two further helpers
 * cancel an active drag and start mouse-following from shortcut input.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using GalreNia.Events;

namespace Astrea
{
    public class PlayerDiceHandPositioningAnimationManager : ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>
    {
        [Header("Dice In Hand Position")]
        [SerializeField] private float diceDistanceHorizontal = 1.25f;
        [SerializeField] private float diceDistanceVertical = 0.1f;
        /// <summary>
        /// Start points for even and odd hand sizes; the row is built outward from the start point
        /// using the horizontal and vertical spacing.
        /// </summary>
        [SerializeField] private Vector2 diceStartPositionEven = new Vector2 (0.5f, -4);
        [SerializeField] private Vector2 diceStartPositionOdds = new Vector2(0, -4);

        [Header("IOS Landscape: Dice In Hand Position")]
        [SerializeField] private float diceDistanceVerticalIOSLandscape = 0.08f;
        [SerializeField] private Vector2 diceStartPositionEvenIOSLandscape = new Vector2(0.59f, -3.65f);
        [SerializeField] private Vector2 diceStartPositionOddsIOSLandscape = new Vector2(0f, -3.71f);
        /// <summary>
        /// Degrees of Z tilt per step away from the centre of the hand.
        /// </summary>
        [SerializeField] private float diceZRotationMultiplier = 1f;

        [Header("Dice In Hand Rotation")]
        [SerializeField] private float diceXRotation;

        [Header("Hand Limit")]
        [SerializeField] private int handLimit = 8;
        public int HandLimit => handLimit;
        /// <summary>
        /// Wait, in seconds, at the start of the discard coroutine before any overflow dice are
        /// handled.
        /// </summary>
        [SerializeField] private float discardDicePassingHandLimitDelay;

        [Header("References")]
        [SerializeField] private ListDiceInstanceEvent OnDiscardUsedDicesWithoutExhaust;

        /// <summary>
        /// Rebuilt on every categorize pass; it holds only the dice that get a position this
        /// update.
        /// </summary>
        private List<DiceInstance> diceInHandAux = new List<DiceInstance>();
        /// <summary>
        /// Kept across updates until DisposeHandLimitDices copies and clears it.
        /// </summary>
        private List<DiceInstance> diceToBeDiscardedFromHandLimit = new List<DiceInstance>();
        /// <summary>
        /// Set when the discard coroutine is enqueued and cleared when it starts, so repeated
        /// layout updates cannot enqueue it twice.
        /// </summary>
        private bool handLimitDiscardQueued;

        private Vector3[] diceFaceRotation;
        public Vector3[] DiceFaceRotation => diceFaceRotation;

        protected override void Awake()
        {
            // base.Awake runs first, and the six face orientations are then filled in by face
            // index 0 to 5 for other code to read through DiceFaceRotation.
            base.Awake();

            diceFaceRotation = new Vector3[6];
            diceFaceRotation[0] = new Vector3(0, 0, 0); diceFaceRotation[1] = new Vector3(180, 0, 180);
            diceFaceRotation[2] = new Vector3(90, 180, 0); diceFaceRotation[3] = new Vector3(90, 0, 0);
            diceFaceRotation[4] = new Vector3(0, 270, 0); diceFaceRotation[5] = new Vector3(0, 90, 0);
        }


        /// <summary>
        /// Dice count toward the limit unless they are rolling or were just played. Counting
        /// follows list order: with a limit of 8 and ten counted dice, the 9th and 10th are marked
        /// for discard and get no position. Uncounted dice skip the limit check and are still laid
        /// out if their state is one of those in the switch.
        /// </summary>
        private void CategorizeDiceInPlay(List<DiceInstance> allPlayerDicesInPlay)
        {
            diceInHandAux.Clear();
            int diceInHand = 0;

            for (int i = 0; i < allPlayerDicesInPlay.Count; i++)
            {
                DiceInstance diceInstance = allPlayerDicesInPlay[i];
                DiceState diceState = diceInstance.DiceState;
                

                bool countsForHand = diceState != DiceState.Rolling && !((diceInstance.Dice as PlayerDice).DiceJustPlayed);
                if (countsForHand)
                    diceInHand++;

                if (countsForHand && diceInHand > handLimit)
                {
                    // This list is not cleared here; it is emptied only when the discard coroutine
                    // runs, so a die already listed is not added again.
                    if (!diceToBeDiscardedFromHandLimit.Contains(diceInstance))
                        diceToBeDiscardedFromHandLimit.Add(diceInstance);
                    continue;
                }

                // Only these five states receive a hand position; dice in any other state are left
                // where they are.
                switch (diceState)
                {
                    case DiceState.OnHand:
                        break;
                    case DiceState.ReturningToHandAfterDiceCastSpace:
                        break;
                    case DiceState.FinishedRolling:
                        break;
                    case DiceState.ReturningToHandAfterTargetSpace:
                        break;
                    case DiceState.ReturningToHandAfterDrag:
                        break;
                    default:
                        continue;
                }

                diceInHandAux.Add(diceInstance);
            }
        }

        public void UpdateDiceInHandPosition(Action afterPositionedAction = null)
        {
            Debug.Log("Updating dice in hand position");

            List<DiceInstance> playerDiceInHand = ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices;
            CategorizeDiceInPlay(playerDiceInHand);

            // With the default fields and five dice, half is 2, X steps run −2..2, and the Y steps
            // come out −2, −1, 0, −1, −2, which raises the middle die. Z tilt is (2 − i) times the
            // multiplier: 2, 1, 0, −1, −2.
            int halfPointInList = Mathf.FloorToInt(diceInHandAux.Count / 2f);
            bool isEven = diceInHandAux.Count % 2 == 0;
            int diceXPositionCounter = -halfPointInList;
            float diceYPositionCounter = -halfPointInList;

            Vector2 diceStartPositionArray = isEven ? diceStartPositionEven : diceStartPositionOdds;

            for (int i = 0; i < diceInHandAux.Count; i++)
            {
                DiceInstance diceInstance = diceInHandAux[i];

                float diceDistanceVertical = this.diceDistanceVertical;
                
                Vector2 dicePositionToMove = new Vector2(diceStartPositionArray.x + (diceDistanceHorizontal * diceXPositionCounter), diceStartPositionArray.y + (diceYPositionCounter * diceDistanceVertical));

                DiceState diceState = diceInstance.DiceState;

                float currentDiceZRotation;
                if (!isEven)
                {
                    currentDiceZRotation = (halfPointInList - i) * diceZRotationMultiplier;
                }
                else if (i == halfPointInList - 1 || i == halfPointInList)
                {
                    currentDiceZRotation = 0;
                }
                else if (i < halfPointInList)
                {
                    currentDiceZRotation = (halfPointInList - i - 1) * diceZRotationMultiplier;
                }
                else
                {
                    currentDiceZRotation = (halfPointInList - i) * diceZRotationMultiplier;
                }

                // Only dice that finished rolling receive afterPositionedAction; the other states
                // play their return or adjust animation without it.
                if (diceState == DiceState.FinishedRolling)
                {
                    diceInstance.PlayAnimationAfterDiceDraw(dicePositionToMove, diceXRotation, currentDiceZRotation, afterPositionedAction);
                }
                else if (diceState == DiceState.ReturningToHandAfterDiceCastSpace || diceState == DiceState.ReturningToHandAfterDrag)
                {
                    diceInstance.PlayGoBackToHandFromDiceCastSpaceOrFromDragAnimation(dicePositionToMove, diceXRotation, currentDiceZRotation);
                }
                else if (diceState == DiceState.ReturningToHandAfterTargetSpace)
                {
                    diceInstance.PlayGoBackToHandFromTargetSpaceAnimation(dicePositionToMove, diceXRotation, currentDiceZRotation);
                }
                else if (diceState == DiceState.OnHand)
                {
                    diceInstance.DiceMovement.PlayAdjustDicePositionInHand(dicePositionToMove, diceXRotation, currentDiceZRotation);
                }

                diceXPositionCounter++;

                // For an even count the Y step is left unchanged after the left-middle die, so the
                // two centre dice sit at the same height.
                if (i >= halfPointInList && !isEven)
                    diceYPositionCounter--;
                else if ((!(i == halfPointInList - 1 && isEven)))
                {
                    if (i >= halfPointInList)
                        diceYPositionCounter--;
                    else
                        diceYPositionCounter++;
                }
            }

            // Runs after layout so the overflow list reflects this pass.
            CheckHandLimitAfterDraw(afterPositionedAction);
        }

        private void CheckHandLimitAfterDraw(Action afterPositionedAction)
        {
            // Does nothing when nothing overflowed or a discard is already queued.
            if (diceToBeDiscardedFromHandLimit.Count == 0 || handLimitDiscardQueued)
                return;

            handLimitDiscardQueued = true;

            // Enqueues the coroutine on the actions queue and then switches the game into that
            // queue state, so the discard runs as a queued action.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(DisposeHandLimitDices(afterPositionedAction), false);
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }


        IEnumerator DisposeHandLimitDices(Action afterPositionedAction)
        {
            // Works on a copy and resets the shared list and flag before waiting, so overflow
            // found during the delays is queued separately and does not change this batch.
            List<DiceInstance> tempDiceToBeDiscardedFromHandLimit = diceToBeDiscardedFromHandLimit.Duplicate();
           
            diceToBeDiscardedFromHandLimit.Clear();
            handLimitDiscardQueued = false;

            PlayerEffects playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();

            // Both boost states are read before the delay and passed false; later in the draw turn
            // the same methods are called with true.
            bool isPlayerBoostActive = playerEffects.IsPlayerBoostActive(false);
            bool isPlayerLinkBoostActive = playerEffects.IsPlayerLinkBoostActive(false);

            yield return new WaitForSeconds(discardDicePassingHandLimitDelay);

            if (ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.DrawTurn && (isPlayerBoostActive | isPlayerLinkBoostActive))
            {
                yield return new WaitForSeconds(0.4f);

                playerEffects.IsPlayerBoostActive(true);
                playerEffects.IsPlayerLinkBoostActive(true);
                yield return new WaitForSeconds(0.5f);

                if (isPlayerBoostActive)
                {
                    // Purification receives the number of discarded dice. The boost version passes
                    // true only when the bottled-aurora omen data is null, and the link version
                    // always passes false.
                    playerEffects.ActivatePlayerBoostPurification(tempDiceToBeDiscardedFromHandLimit.Count, ReferenceSingleton<MiscOmensHandler>.Instance.BottledAuroraOmenData == null);
                }

                if (isPlayerLinkBoostActive)
                {
                    playerEffects.ActivatePlayerBoostPurification(tempDiceToBeDiscardedFromHandLimit.Count, false);
                }

                yield return new WaitForSeconds(0.4f);

                // Resets the draw amount and refreshes its text only when no dice are rolling.
                if (!ReferenceSingleton<DiceRollingHandler>.Instance.IsDiceRolling)
                {
                    playerEffects.IsPlayerBoostActiveRemoveIt();
                    ReferenceSingleton<PlayerDiceHandHolder>.Instance.SetDefaultDrawDicesAmount();
                    ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDrawDiceAmountWithOmensModifiers();
                }

            }

            
            for (int i = 0; i < tempDiceToBeDiscardedFromHandLimit.Count; i++)
            {
                // Each discarded die gets its own callback, so afterPositionedAction can run once
                // per discarded die.
                tempDiceToBeDiscardedFromHandLimit[i].AfterDiscardAction = delegate { afterPositionedAction?.Invoke(); };
            }

            // The event receives a separate copy of the list.
            OnDiscardUsedDicesWithoutExhaust.Raise(tempDiceToBeDiscardedFromHandLimit.Duplicate());
        }

        /// <summary>
        /// Ends only the first dragging die found. Its state is set so that the next layout plays
        /// the target-space return animation, and the cursor is shown again.
        /// </summary>
        public void CheckIfAnyDiceIsBeingDraggedAndCancelDrag()
        {
            List<DiceInstance> handDice = ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices;

            for (int i = 0; i < handDice.Count; i++)
            {
                if (handDice[i].Dragging)
                {
                    handDice[i].SetDiceState(DiceState.ReturningToHandAfterTargetSpace);
                    handDice[i].SetDragging(false);
                    ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);
                    break;
                }
            }
        }

        public void CheckShortcutInputDiceStartFollowingMouse()
        {
            // Works on a copy so the filtering below does not change the hand holder's list.
            List<DiceInstance> handDice = ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Duplicate();

            for (int i = 0; i < handDice.Count; i++)
            {
                if (handDice[i].IsFollowingMouse())
                {
                    return;
                }
            }

            // Nothing starts if a die is already following the mouse. Otherwise only OnHand dice
            // stay, and the i-th remaining die is tied to the i-th shortcut input, so the input
            // list needs at least as many entries as there are such dice.
            handDice.RemoveAll(diceInstance => diceInstance.DiceState != DiceState.OnHand);

            for (int i = 0; i < handDice.Count; i++)
            {
                // Every matching button-up in the same frame starts its die following, so more
                // than one die can start at once.
                if (ReferenceSingleton<InputManager>.Instance.GetDiceButtonUpInputs[i].Invoke())
                {
                    handDice[i].StartFollowingMouse();
                }
            }
        }
    }
}
