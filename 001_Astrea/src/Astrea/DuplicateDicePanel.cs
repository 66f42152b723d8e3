/*
 * Runs the die-duplicating pool screen. Repeated reward calls raise counter, and only the first
 * call of a round fills a temporary inventory from the player's dice and shows it. Confirming a
 * die adds counter copies through a gain animation, then clears the round. Epic-tier dice are left
 * out unless the any-die entry point was used. Skip and back both clear the round, and only skip
 * also moves to the end-of-battle state.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using GalreNia.Events;
using GalreNia.Variables;
using GalreNia;
using NaughtyAttributes;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    public class DuplicateDicePanel : DestroyDuplicateForgeDicePoolPanel
    {
        private const string duplicateDieLocalizationID = "DuplicateDie";
            
        [Header("Dice Inventories")]
        [SerializeField] PlayerDiceInventoryData playerAllDice;
        [SerializeField] PlayerDiceInventoryData playerAllDiceTemporary;
        [SerializeField] VoidEvent OnHideDuplicateDiceOnPoolCanvas;
        [SerializeField] PlayerDiceInventoryDataEvent OnShowDuplicateDiceOnPoolCanvas;
        [SerializeField] GainDiceAnimation gainDiceAnimation;
        [SerializeField] DiceTier epicDiceTier;

        [SerializeField] Canvas canvas;
        [SerializeField] CameraReference dicePreviewCameraReference;
        [SerializeField] MapHandler mapHandler;
        
        [Header("Events")] 
        [SerializeField] VoidEvent OnUpdateUpdateEventDescriptionAndButtonsNotInstantly;
        
        /// <summary>
        /// Number of copies to create of the confirmed die: one per reward call since the last
        /// confirm, skip or back.
        /// </summary>
        private int counter;
        /// <summary>
        /// Lets epic-tier dice into the pool. Set by OnDuplicateAnyDiceReward and cleared along
        /// with counter.
        /// </summary>
        private bool canDuplicateEpic;

        [ShowNonSerializedField] Action OnAfterConfirming;

        private void Start() {
            canvas.worldCamera = dicePreviewCameraReference.value;
        }
        
        /// <summary>
        /// When the run modifier action is set, it is given the full list before the list is
        /// returned.
        /// </summary>
        protected override List<Dice> GetDiceToShowOnPoolCanvas(PlayerDiceInventoryData playerDiceInventoryData) {
            var diceToShowOnPoolCanvas = playerDiceInventoryData.GetAllDices();
            ReferenceSingleton<Astrea.RunModifiers.RunModifiersManager>.Instance.CursedForgingRunModifierAction?.Invoke(diceToShowOnPoolCanvas);
            return diceToShowOnPoolCanvas;
        }

        public void SetOnAfterConfirmingAction(Action OnActionAfterConfirmingAction = null) {
            OnAfterConfirming = OnActionAfterConfirmingAction;
        }

        /// <summary>
        /// Example: three calls in a row build and show the pool once and leave counter at 3, so a
        /// confirm yields three copies.
        /// </summary>
        public void OnDuplicateDiceReward() {
            if (counter == 0) {
                playerAllDiceTemporary.ClearAllDices(false);

                for (int i = 0; i < playerAllDice.InventoryItems.Count; i++) {
                    InventoryItem inventoryItem = playerAllDice.InventoryItems[i];
                    // Epic dice are left out unless canDuplicateEpic is set. The flag only matters
                    // on the first call of a round, when the pool is built.
                    if (canDuplicateEpic || inventoryItem.dice.DiceTier != epicDiceTier) {
                        playerAllDiceTemporary.IncreaseDiceAmount(inventoryItem.dice, inventoryItem.amount, false, false, false, default(Vector2), false);
                    }
                }

                OnShowDuplicateDiceOnPoolCanvas.Raise(playerAllDiceTemporary);
            }
            counter++;
        }
        
        public void OnDuplicateAnyDiceReward() {
            // Set before the call so the pool it builds includes epic dice.
            canDuplicateEpic = true;
            OnDuplicateDiceReward();
        }
        
        protected override string GetDicePoolNameTitle(PlayerDiceInventoryData playerDiceInventoryData) {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(duplicateDieLocalizationID);
        }

        public void OnDiceConfirm(Dice dice) {
            // During an event, the event text and buttons are refreshed.
            if (mapHandler.IsEventSetup) {
                OnUpdateUpdateEventDescriptionAndButtonsNotInstantly.Raise();
            }
            
            OnHideDuplicateDiceOnPoolCanvas.Raise();
            
            List<Dice> rewardItems = new List<Dice>();
            
            // Makes counter copies of the same die; for example, counter 2 gives a list of two.
            for (int i = 0; i < counter; i++) {
                rewardItems.Add(dice);
            }

            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DiceDuplicatedAmount += counter;
            
            // The gain animation receives the copies and the player's inventory. Its completion
            // callback sets the end-of-battle state after 0.5 seconds, but only outside a shop or
            // event and with reward animations on.
            ReferenceSingleton<CoroutineHandler>.Instance.Run(
                gainDiceAnimation.GetRewards(rewardItems, playerAllDice,null, () => {
                    if (!mapHandler.IsShopSetup && !mapHandler.IsEventSetup && !ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation) {
                        InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.5f, () => {
                            ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                        });
                    }
                }));

            // With reward animations off, the callback above does nothing, so outside a shop or
            // event the state is set here at once.
            if (!mapHandler.IsShopSetup && !mapHandler.IsEventSetup && ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation) {
                ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
            }

            canUseBackButton = false;

            // The round state is cleared and the callback is run once and dropped; the animation
            // may still be playing at this point.
            counter = 0;
            canDuplicateEpic = false;
            OnAfterConfirming?.Invoke();
            OnAfterConfirming = null;
        }
        
        protected override Action AfterFadeAction() {
            return () => {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(this.canvas.gameObject);
                if (confirmCanvas) {
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(confirmCanvas.gameObject);
                    confirmCanvas = null;
                }
            };
        }
        
        /// <summary>
        /// Clears the round without duplicating anything and sets the end-of-battle state whatever
        /// the map setup.
        /// </summary>
        private void SkipPanel() {
            counter = 0;
            canDuplicateEpic = false;
            OnAfterConfirming = null;

            OnHideDuplicateDiceOnPoolCanvas.Raise();
            ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();

            if (confirmCanvas) {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(confirmCanvas.gameObject);
                confirmCanvas = null;
            }
        }
        
        /// <summary>
        /// Same cleanup as SkipPanel, but the game state is left as it is.
        /// </summary>
        private void BackPanel() {
            counter = 0;
            canDuplicateEpic = false;
            OnAfterConfirming = null;

            OnHideDuplicateDiceOnPoolCanvas.Raise();

            if (confirmCanvas) {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(confirmCanvas.gameObject);
                confirmCanvas = null;
            }
        }
        
        public void OnBackDuplicateDicePanelButtonPressed() {
            if (canUseBackButton == false) { return; }

            BackPanel();
        }

        public void OnSkipDuplicateDicePanelButtonPressed() {
            SkipPanel();
        }

        public void OnDiceChosen(Dice dice) {
            // Blocks the base escape handling while another panel is open.
            isAnyOtherPanelOpened = true;
        }

        public void OnCancelDestroyAndDuplicateButtonPressed() {
            // After one frame the flag is cleared and the previews are rebuilt.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () => {
                isAnyOtherPanelOpened = false;
                PopulateDicePreviews();
            });
            
        }
    }
}
