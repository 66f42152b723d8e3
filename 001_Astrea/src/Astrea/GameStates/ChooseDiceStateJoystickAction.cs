/*
 * Drives joystick control of the choose-dice state. On entry it builds the input manager's
 * vertical list of rows (player hand, an empty cast-space row, companion/enemy dice) according to
 * the chosen mode. Each frame it then reads buttons to preview, cast, cancel, move focus or select
 * the focused dice. Selecting a dice that is not on a cast space sends it to the first empty slot
 * and into the cast-space row. Selecting one already placed sends it back to its old row at its
 * old relative position, which the order snapshots taken on entry make possible. freezeInput
 * blocks input while a move runs and is cleared by each tween callback or early exit.
 */
using GalreNia.Events;
using GalreNia.Variables;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Astrea.GameElements;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "ChooseDiceStateJoystickAction", menuName = "Data/Battle/Actions/ChooseDiceStateJoystickAction")]
    public class ChooseDiceStateJoystickAction : Action
    {
        #region Private Variables

        [Header("Choose Dice State Enum")]
        [SerializeField] private ChooseDiceStateEnum chooseDiceStateEnum;

        [Header("Reference")]
        [SerializeField] private ActionInstanceReference actionInstanceReference;

        [SerializeField] private DiceTargetCastSpaceInstancesReference diceTargetCastSpaceInstancesReference;
        /// <summary>
        /// Slots are scanned from index 0 when a dice is placed, so list order decides which slot
        /// counts as leftmost. A slot's index here also becomes its horizontal position in the
        /// cast-space row.
        /// </summary>
        private List<DiceTargetCastSpaceInstance> diceTargetCastSpaceInstances => diceTargetCastSpaceInstancesReference.diceTargetCastSpaceInstances;

        [Header("Event")]
        [SerializeField] private VoidEvent OnCancelActionButtonPressedJoystick;
        [SerializeField] private VoidEvent OnCastActionButtonPressedJoystick;
        [SerializeField] private VoidEvent OnShowChooseDiceSlotCanvas;
        [SerializeField] private VoidEvent OnMovedToDiceInstanceChooseDiceState;

        /// <summary>
        /// Set on select and cleared only when the move has finished or been refused, so another
        /// press cannot start a second move while a tween is running.
        /// </summary>
        private bool freezeInput = false;
        /// <summary>
        /// Row order as it was on entry, before any dice left its row. A returning dice is
        /// reinserted at its index in these lists, counting only entries that are not on cast
        /// spaces.
        /// </summary>
        private List<ZoomableInstance> enemiesAndCompanionOriginalHorizontalZoomableList = new List<ZoomableInstance>();
        private List<ZoomableInstance> playerOriginalHorizontalZoomableList = new List<ZoomableInstance>();
        #endregion

        /// <summary>
        /// The canvas event is raised before base.OnStartState. All rows are built before
        /// GoToFirstZoomableInstance so focus lands on a row that exists.
        /// </summary>
        public override void OnStartState()
        {
            OnShowChooseDiceSlotCanvas.Raise();
            base.OnStartState();

            if (chooseDiceStateEnum == ChooseDiceStateEnum.AllDice)
            {
                // Default starting row for AllDice; AddDiceOnHandToVerticalList overrides it when
                // a hand row is added.
                inputManager.SetVerticalIndex(1);

                int addDiceInVerticalListIndex = 0;
                int addDiceTargetCastSpaceInVerticalListIndex = 0;

                // Both index variables shift from 0 to 1 when a hand row goes in at the top. A
                // single hand dice that is itself the triggering dice adds no row, since that row
                // would be empty once the dice is removed.
                bool addDiceOnHandToVerticalList = false;
                if (ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Count == 1 && ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.First()!= actionInstanceReference.Value)
                { // Account that Dice on Hand hasn't been activated / selected yet
                    addDiceOnHandToVerticalList = true;
                    addDiceInVerticalListIndex = 1;
                    addDiceTargetCastSpaceInVerticalListIndex = 1;
                    AddDiceOnHandToVerticalList();
                }
                else if (ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Count > 1)
                {
                    addDiceOnHandToVerticalList = true;
                    addDiceInVerticalListIndex = 1;
                    addDiceTargetCastSpaceInVerticalListIndex = 1;
                    AddDiceOnHandToVerticalList();
                }

                // Companion and enemy dice form the next row, so with a hand row the layout is
                // hand 0, companions/enemies 1.
                inputManager.AddCompanionAndEnemyDiceToVerticalList(true, false);

                // Runs before the companion/enemy snapshot below, so the triggering dice never
                // shows up as a return target.
                RemoveActionThatStartedChooseDiceStateFromNavigationList(addDiceOnHandToVerticalList);

                enemiesAndCompanionOriginalHorizontalZoomableList = inputManager.verticalZoomableInstanceList[addDiceInVerticalListIndex].Duplicate();
                // Inserting the empty row before the companion/enemy row gives hand 0, cast space
                // 1, enemies 2 (or cast space 0, enemies 1 without a hand row).
                // GetDiceTargetCastSpaceVerticalZoomableInstanceIndex returns Count - 2 for this
                // mode, which is this row when enemies are last.
                AddNewListForDiceOnDiceTargetCastSpace(addDiceTargetCastSpaceInVerticalListIndex);

            }
            else if (chooseDiceStateEnum == ChooseDiceStateEnum.OnlyEnemyDice)
            {
                // Only the companion/enemy row is built. Cast space goes at 0 and focus starts on
                // row 1, matching the fixed indexes 0 and 1 used later for this mode.
                inputManager.AddCompanionAndEnemyDiceToVerticalList(true, true);
                enemiesAndCompanionOriginalHorizontalZoomableList = inputManager.verticalZoomableInstanceList.First().Duplicate();
                AddNewListForDiceOnDiceTargetCastSpace(0);
                inputManager.SetVerticalIndex(1);
            }
            else if (chooseDiceStateEnum == ChooseDiceStateEnum.PlayerHandDice)
            {
                // Hand row at 0, then the cast-space row is inserted at 1, the fixed row index the
                // player return path uses.
                inputManager.AddPlayerDiceInstanceToVerticalList(true, false, false);
                playerOriginalHorizontalZoomableList = inputManager.verticalZoomableInstanceList.First().Duplicate();

                RemoveActionThatStartedChooseDiceStateFromNavigationList(true);
                AddNewListForDiceOnDiceTargetCastSpace(1);
            }

            // Focus is placed only after every row exists, and the moved event tells listeners
            // about that first focus.
            inputManager.GoToFirstZoomableInstance();
            OnMovedToDiceInstanceChooseDiceState.Raise();
            freezeInput = false;
        }

        /// <summary>
        /// Adds the hand row at index 0 and snapshots it. Focus goes to row 0 if the hand row has
        /// entries, otherwise to row 2, which after the later insertions is the companion/enemy
        /// row.
        /// </summary>
        private void AddDiceOnHandToVerticalList()
        {
            inputManager.AddPlayerDiceInstanceToVerticalList(true, false, false);
            playerOriginalHorizontalZoomableList = inputManager.verticalZoomableInstanceList.First().Duplicate();
            if (inputManager.verticalZoomableInstanceList[0].Count > 0)
            {
                inputManager.SetVerticalIndex(0);
            }
            else
            {
                inputManager.SetVerticalIndex(2);
            }
        }

        /// <summary>
        /// A player dice is removed from the hand row and from its snapshot. A companion dice is
        /// removed from the last row, which at call time is the companion/enemy row because the
        /// cast-space row is inserted afterwards.
        /// </summary>
        private void RemoveActionThatStartedChooseDiceStateFromNavigationList(bool hasDiceOnHand)
        {
            if (hasDiceOnHand&& actionInstanceReference.Value.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                inputManager.verticalZoomableInstanceList.First().Remove(actionInstanceReference.Value);
                playerOriginalHorizontalZoomableList.Remove(actionInstanceReference.Value);
            }
            else if (actionInstanceReference.Value.DiceOwnerEnum == DiceOwnerEnum.COMPANION)
            {
                inputManager.verticalZoomableInstanceList.Last().Remove(actionInstanceReference.Value);
            }
        }


        /// <summary>
        /// Inserts an empty row that fills only as dice are placed; every row at or after index
        /// moves down by one.
        /// </summary>
        private void AddNewListForDiceOnDiceTargetCastSpace(int index)
        {
            List<ZoomableInstance> castTargetSpaceVerticalZoomableInstanceList = new List<ZoomableInstance>();
            inputManager.verticalZoomableInstanceList.Insert(index, castTargetSpaceVerticalZoomableInstanceList);
        }

        /// <summary>
        /// Checks run in priority order and each handled button returns, so one press does one
        /// thing per frame. While the preview is open only its close buttons are read, and because
        /// freezeInput is checked after that, the preview can still be closed during a move tween.
        /// </summary>
        public override void Execute(float d)
        {
            if (!ReferenceSingleton<InputManager>.Instance.IsBattleInputEnabled)
            {
                return;
            }
            if (inputManager.DicePreviewOn)
            {
                if (inputManager.GetConfirmCanceInspectOrPlayButtonUp())
                {
                    inputManager.TurnOffDicePreview(false);
                }
                return;
            }

            if (freezeInput)
            {
                return;
            }

            if (inputManager.GetInspectButtonUp())
            {
                DetailButtonPressed();
                return;
            }

            if (inputManager.GetPlayButtonUp())
            {
                OnCastActionButtonPressedJoystick.Raise();
                return;
            }
            if (inputManager.GetCancelButtonUp())
            {
                (inputManager.CurrentZoomableInstance as ActionInstance).OnMouseExit();
                OnCancelActionButtonPressedJoystick.Raise();
                return;
            }

            // No return after navigation, so a select press in the same frame acts on the newly
            // focused entry.
            if (inputManager.ZoomableInstanceInput(false))
            {
                OnMovedToDiceInstanceChooseDiceState.Raise();
            }

            if (inputManager.GetSelectButtonUp())
            {
                // Set before routing; every branch below has to clear it, either on an early exit
                // or in a tween callback.
                freezeInput = true;

                var diceInstance = inputManager.CurrentZoomableInstance as DiceInstance;

                // A null slot means the dice is not placed yet, so it is sent to a slot; otherwise
                // it is taken off its slot.
                if (diceInstance.DiceTargetCastSpaceInstance == null)
                {
                    DiceInstanceNotOnDiceTargetCastSpace(diceInstance);
                    return;
                }

                DiceInstanceOnDiceTargetCastSpace(diceInstance);
            }
        }

        private void DetailButtonPressed()
        {
            if (inputManager.CurrentZoomableInstance is DiceInstance)
            {
                inputManager.TurnOnDicePreview();
            }

        }
        /// <summary>
        /// Runs in order: find a slot, let the dice accept the selection, update row membership,
        /// then tween. If either check refuses, input is unfrozen and the rows are left unchanged.
        /// </summary>
        private void DiceInstanceNotOnDiceTargetCastSpace(DiceInstance diceInstance)
        {
            var diceTargetCastSpaceInstance = GetMostLeftDiceTargetCastSpaceInstanceEmpty();

            if (!IsAnyDiceTargetCastSpaceInstanceEmpty(diceInstance, diceTargetCastSpaceInstance))
            {
                freezeInput = false;
                return;
            }

            if (!TryToSetupDiceInstanceDiceTargetCastSpaceInstanceAndUpdateDiceOnHandPosition(diceInstance, diceTargetCastSpaceInstance))
            {
                freezeInput = false;
                return;
            }

            RemoveChosenDiceFromOldHorizontalZoomableInstanceList(diceInstance);
            InsertChosenDiceOnDiceTargetCastSpaceHorizontalZoomableInstanceList(diceInstance, diceTargetCastSpaceInstance);

            MoveChosenDiceToDiceTargetCastSpaceInstancePosition(diceInstance, diceTargetCastSpaceInstance);
            ReferenceSingleton<BattleHandler>.Instance.SetCurrentActionInstance(null);
        }

        /// <summary>
        /// Returns the first slot in list order that holds no dice, or null when all are filled or
        /// the list is empty.
        /// </summary>
        private DiceTargetCastSpaceInstance GetMostLeftDiceTargetCastSpaceInstanceEmpty()
        {
            for (int i = 0; i < diceTargetCastSpaceInstances.Count; i++)
            {
                if (!diceTargetCastSpaceInstances[i].AlreadyHaveADiceInstance)
                {
                    return diceTargetCastSpaceInstances[i];
                }
            }

            return null;
        }


        /// <summary>
        /// Returns false and plays the dice's failure feedback when no empty slot was found.
        /// </summary>
        private bool IsAnyDiceTargetCastSpaceInstanceEmpty(DiceInstance diceInstance, DiceTargetCastSpaceInstance diceTargetCastSpaceInstance)
        {
            if (diceTargetCastSpaceInstance == null)
            {
                diceInstance.PlayCantUseActionFeedback();
                return false;
            }

            return true;
        }

        /// <summary>
        /// JoystickActionSelected decides whether the dice may move. Only then is its hover
        /// cleared, its state set to OnDiceTargetCastSpace and the hand positions updated.
        /// </summary>
        private bool TryToSetupDiceInstanceDiceTargetCastSpaceInstanceAndUpdateDiceOnHandPosition(DiceInstance diceInstance, DiceTargetCastSpaceInstance diceTargetCastSpaceInstance)
        {
            bool canMoveTheDice = diceInstance.JoystickActionSelected();
            if (!canMoveTheDice)
            {
                return false;
            }

            diceInstance.OnMouseExit();
            diceInstance.SetDiceState(DiceState.OnDiceTargetCastSpace);

            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition(null);


            return true;
        }


        /// <summary>
        /// Removes the dice from the first row that contains it.
        /// </summary>
        private void RemoveChosenDiceFromOldHorizontalZoomableInstanceList(DiceInstance diceInstance)
        {
            for (int i = 0; i < inputManager.verticalZoomableInstanceList.Count; i++)
            {
                if (inputManager.verticalZoomableInstanceList[i].Contains(diceInstance))
                {
                    inputManager.verticalZoomableInstanceList[i].Remove(diceInstance);
                    break;
                }
            }
        }

        /// <summary>
        /// The slot's index in the shared list is the insertion position inside the cast-space row.
        /// </summary>
        private void InsertChosenDiceOnDiceTargetCastSpaceHorizontalZoomableInstanceList(DiceInstance diceInstance, DiceTargetCastSpaceInstance diceTargetCastSpaceInstance)
        {
            inputManager.verticalZoomableInstanceList[GetDiceTargetCastSpaceVerticalZoomableInstanceIndex(diceTargetCastSpaceInstance)]
                .Insert(GetDiceTargetCastSpaceInstanceIndex(diceTargetCastSpaceInstance), diceInstance);
        }

        /// <summary>
        /// Picks where focus goes and what runs after the tween. When the input manager's
        /// horizontal list is empty, focus waits for the tween and then moves using the slot's row
        /// and column indexes. Otherwise focus moves at once to index 0 of the current row and the
        /// callback only completes the drop. Both callbacks clear freezeInput.
        /// </summary>
        private void MoveChosenDiceToDiceTargetCastSpaceInstancePosition(DiceInstance diceInstance, DiceTargetCastSpaceInstance diceTargetCastSpaceInstance)
        {
            TweenCallback finishTweenCallBack = null;
            if (inputManager.horizontalZoomableInstanceList.Count == 0)
            {
                finishTweenCallBack = () =>
                {
                    diceTargetCastSpaceInstance.ActionDrop(diceInstance, false);

                    inputManager.SetHorizontalIndex(GetDiceTargetCastSpaceInstanceIndex(diceTargetCastSpaceInstance));
                    inputManager.SetVerticalIndex(GetDiceTargetCastSpaceVerticalZoomableInstanceIndex(diceTargetCastSpaceInstance));
                    inputManager.GoToFirstZoomableInstance();

                    freezeInput = false;
                };
            }
            else
            {
                inputManager.SetHorizontalIndex(0);
                inputManager.GoToFirstZoomableInstance();

                finishTweenCallBack = () =>
                {
                    diceTargetCastSpaceInstance.ActionDrop(diceInstance, false);

                    freezeInput = false;
                };
            }

            // The input manager derives the target position from the slot's world position, and
            // MoveActionInstance starts the tween with the chosen callback.
            var positionAdjustment = ReferenceSingleton<InputManager>.Instance.GetDiceOnTargetCastSpacePositionAdjustment(diceTargetCastSpaceInstance.transform.position, true);
            inputManager.MoveActionInstance(positionAdjustment, finishTweenCallBack);
        }

        private int GetDiceTargetCastSpaceInstanceIndex(DiceTargetCastSpaceInstance diceTargetCastSpaceInstance)
        {
            return diceTargetCastSpaceInstances.IndexOf(diceTargetCastSpaceInstance);
        }

        /// <summary>
        /// Cast-space row index for each mode: 0 for OnlyEnemyDice, Count - 2 for AllDice (the row
        /// just before the last), and 1 otherwise, matching where OnStartState inserted it.
        /// </summary>
        private int GetDiceTargetCastSpaceVerticalZoomableInstanceIndex(DiceTargetCastSpaceInstance diceTargetCastSpaceInstance)
        {
            int verticalIndex = 1;

            if (chooseDiceStateEnum == ChooseDiceStateEnum.OnlyEnemyDice)
            {
                verticalIndex = 0;
            }
            else if (chooseDiceStateEnum == ChooseDiceStateEnum.AllDice)
            {
                verticalIndex = inputManager.verticalZoomableInstanceList.Count - 2;
            }

            return verticalIndex;
        }

        /// <summary>
        /// Clears hover, detaches the dice from its slot and stops any running move tween, then
        /// returns it according to its owner.
        /// </summary>
        private void DiceInstanceOnDiceTargetCastSpace(DiceInstance diceInstance)
        {
            diceInstance.OnMouseExit();
            diceInstance.DiceRemovedFromDiceTargetCastSpaceInstance();

            inputManager.KillActionInstanceMovementTween();


            if (diceInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                PlayerDiceOnDiceTargetCastSpaceChosen(diceInstance);
            }
            else
            {
                CompanionOrEnemyDiceOnDiceTargetCastSpaceChosen(diceInstance);
            }
        }

        /// <summary>
        /// Player dice return to the hand row at 0. Example: snapshot [A, B, C, D] with B and C on
        /// slots. When C is chosen it is first removed from row 1, so the filtered snapshot is [A,
        /// C, D]. C goes back at index 1, and hand [A, D] becomes [A, C, D].
        /// </summary>
        private void PlayerDiceOnDiceTargetCastSpaceChosen(DiceInstance diceInstance)
        {
            diceInstance.SetDiceState(DiceState.ReturningToHandAfterTargetSpace);

            // Row 1 is the cast-space row in both modes that can hold player dice. Removing the
            // dice first means the index lookup below counts it as back in the hand.
            inputManager.verticalZoomableInstanceList[1].Remove(diceInstance);

            int originalHorizontalIndex = GetPlayerDiceInstanceIndexWithoutDiceOnTargetCastSpace(diceInstance);
            inputManager.verticalZoomableInstanceList.First().Insert(originalHorizontalIndex, diceInstance);
            // When the animation ends, hover is restored only if focus is still on this dice, then
            // input is unfrozen.
            diceInstance.GoBackToOriginalPositionAnimation(true, () =>
            {
                if (inputManager.HorizontalIndex == originalHorizontalIndex && inputManager.VerticalIndex == 0)
                {
                    diceInstance.OnMouseOver();
                }
                freezeInput = false;
            });

            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition(null);

            // Focus is set now, before the animation ends, and the callback above compares against
            // it.
            inputManager.SetVerticalIndex(0);
            inputManager.SetHorizontalIndex(originalHorizontalIndex);
        }

        /// <summary>
        /// Gives the dice's position among snapshot entries not currently in row 1, or -1 if the
        /// dice is not in the snapshot. It works on a copy so the snapshot keeps its full order.
        /// </summary>
        private int GetPlayerDiceInstanceIndexWithoutDiceOnTargetCastSpace(DiceInstance diceInstance)
        {
            var playerOriginalHorizontalZoomableInstanceListNotInTargetCastSpace = playerOriginalHorizontalZoomableList.Duplicate();
            var diceTargetCastSpaceVerticalList = ReferenceSingleton<InputManager>.Instance.verticalZoomableInstanceList[1];
            playerOriginalHorizontalZoomableInstanceListNotInTargetCastSpace.RemoveAll((ZoomableInstance d) => diceTargetCastSpaceVerticalList.Contains(d));

            for (int i = 0; i < playerOriginalHorizontalZoomableInstanceListNotInTargetCastSpace.Count; i++)
            {
                if (diceInstance == playerOriginalHorizontalZoomableInstanceListNotInTargetCastSpace[i])
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Companion and enemy dice go back to their own row. That row is 1 for OnlyEnemyDice, the
        /// last row for AllDice and -1 for other modes; the cast-space row is taken as the one just
        /// before it.
        /// </summary>
        private void CompanionOrEnemyDiceOnDiceTargetCastSpaceChosen(DiceInstance diceInstance)
        {
            for (int i = 0; i < inputManager.verticalZoomableInstanceList.Count; i++)
            {
                if (inputManager.verticalZoomableInstanceList[i].Contains(diceInstance))
                {
                    inputManager.verticalZoomableInstanceList[i].Remove(diceInstance);
                    break;
                }
            }


            int enemyVerticalZoomableInstanceIndex = -1;
            if (chooseDiceStateEnum == ChooseDiceStateEnum.OnlyEnemyDice)
            {
                enemyVerticalZoomableInstanceIndex = 1;
            }
            else if (chooseDiceStateEnum == ChooseDiceStateEnum.AllDice)
            {
                enemyVerticalZoomableInstanceIndex = inputManager.verticalZoomableInstanceList.Count - 1;
            }

            int diceTargetCastSpaceVerticalZoomableInstanceIndex = enemyVerticalZoomableInstanceIndex - 1;

            // Index among snapshot entries that are not on slots, found as in the player case.
            int originalHorizontalIndex = GetEnemiesAndCompanionOriginalListHorizontalIndex(diceInstance, diceTargetCastSpaceVerticalZoomableInstanceIndex);
            inputManager.verticalZoomableInstanceList[enemyVerticalZoomableInstanceIndex].Insert(originalHorizontalIndex, diceInstance);
            // After the animation, focus is refreshed only if it is still on this dice, then input
            // is unfrozen.
            diceInstance.GoBackToOriginalPositionAnimation(false, () =>
            {
                if (inputManager.HorizontalIndex == originalHorizontalIndex && inputManager.VerticalIndex == enemyVerticalZoomableInstanceIndex)
                {
                    inputManager.GoToFirstZoomableInstance();
                }
                freezeInput = false;
            });


            inputManager.SetVerticalIndex(enemyVerticalZoomableInstanceIndex);
            inputManager.SetHorizontalIndex(originalHorizontalIndex);
        }



        /// <summary>
        /// Same filtering as the player version, but against the given cast-space row. Returns -1
        /// when the dice is not in the snapshot.
        /// </summary>
        private int GetEnemiesAndCompanionOriginalListHorizontalIndex(DiceInstance diceInstance, int diceTargetCastSpaceVerticalIndex)
        {
            var enemiesAndCompanionOriginalHorizontalZoomableInstanceListNotInTargetCastSpace = enemiesAndCompanionOriginalHorizontalZoomableList.Duplicate();
            var diceTargetCastSpaceVerticalList = ReferenceSingleton<InputManager>.Instance.verticalZoomableInstanceList[diceTargetCastSpaceVerticalIndex];
            enemiesAndCompanionOriginalHorizontalZoomableInstanceListNotInTargetCastSpace.RemoveAll((ZoomableInstance d) => diceTargetCastSpaceVerticalList.Contains(d));

            for (int i = 0; i < enemiesAndCompanionOriginalHorizontalZoomableInstanceListNotInTargetCastSpace.Count; i++)
            {
                if (diceInstance == enemiesAndCompanionOriginalHorizontalZoomableInstanceListNotInTargetCastSpace[i])
                {
                    return i;
                }
            }

            return -1;
        }


        /// <summary>
        /// AllDice builds companion/enemy rows, plus a hand row when the hand qualifies.
        /// OnlyEnemyDice never adds a hand row, and PlayerHandDice adds no companion/enemy row.
        /// </summary>
        private enum ChooseDiceStateEnum
        {
            AllDice,
            OnlyEnemyDice,
            PlayerHandDice,
        }
    }
}
