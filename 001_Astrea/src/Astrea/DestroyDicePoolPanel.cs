/*
 * Runs the die-destroying pool screen. A reward call or a dice-recycler call copies the player's
 * dice into a temporary inventory and raises an event to show it. Each confirmed die is then
 * removed from the real inventory until the requested count is used up. In recycler mode
 * starter-tier dice are left out, and finishing grants one of three event-action rewards instead
 * of moving to the end-of-battle state. The fields diceToDestroyAmount, diceRecyclerEvent and
 * OnAfterConfirming hold one round's state and are cleared on finish, skip or back.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using GalreNia.Events;
using GalreNia.Variables;
using System.Linq;
using Unity.Services.Analytics;
using GalreNia;
using NaughtyAttributes;
using UnityEngine.Localization.SmartFormat;

namespace Astrea {
    public class DestroyDicePoolPanel : DestroyDuplicateForgeDicePoolPanel {
        private const string destroyDieLocalizationID = "DestroyDie";

        [Header("Dice Inventories")]
        [SerializeField] PlayerDiceInventoryData playerAllDice;
        [SerializeField] PlayerDiceInventoryData playerAllDiceTemporary;
        [SerializeField] VoidEvent OnHideDestroyDiceOnPoolCanvas;
        [SerializeField] PlayerDiceInventoryDataEvent OnShowDestroyDiceOnPoolCanvas;

        [Header("Dice Recycler Event")]
        [SerializeField] DiceTier starterDiceTier;

        [SerializeField] Canvas canvas;
        [SerializeField] CameraReference dicePreviewCameraReference;
        [SerializeField] MapHandler mapHandler;

        /// <summary>
        /// When set, each confirm that still leaves dice to destroy raises OnDontStoreConfirmCanvas
        /// before the pool is shown again.
        /// </summary>
        [SerializeField] bool dontStoreConfirmCanvas;
        [SerializeField, ShowIf("dontStoreConfirmCanvas")] VoidEvent OnDontStoreConfirmCanvas;

        [SerializeField] ElderDicesmithEventAction destroyDieGainStarBlessingOneHeartOnlyRunModifierEventAction;

        [SerializeField] ElderDicesmithEventAction elderDicesmithEventAction;

        [SerializeField] ElderDicesmithEventAction elderDicesmithStarShardsEventAction;

        [Header("SFX and VFX")]
        [SerializeField] EventReference destroyDieSFX;
        [SerializeField] GameObject destroyDieVFXPrefab;

        /// <summary>
        /// Dice still to be removed this round. Each confirm lowers it by one, and the round ends
        /// once it reaches zero or below.
        /// </summary>
        [ShowNonSerializedField] private int diceToDestroyAmount;
        /// <summary>
        /// True only during a dice-recycler round, where it hides starter-tier dice and switches
        /// the finishing reward. It is reset on finish, skip and back.
        /// </summary>
        [ShowNonSerializedField] private bool diceRecyclerEvent;

        /// <summary>
        /// Callback supplied by the code that opened the panel. It runs once after the last confirm
        /// and is dropped on skip or back, so it does not fire for an abandoned round.
        /// </summary>
        [ShowNonSerializedField] Action OnAfterConfirming;

        /// <summary>
        /// The canvas renders through the dice preview camera, taken from the shared camera
        /// reference at start.
        /// </summary>
        private void Start() {
            canvas.worldCamera = dicePreviewCameraReference.value;
        }

        public void SetOnAfterConfirmingAction(Action OnActionAfterConfirmingAction = null) {
            OnAfterConfirming = OnActionAfterConfirmingAction;
        }

        /// <summary>
        /// Leaves the round without destroying anything: clears the round state, hides the pool and
        /// returns any held confirm canvas to the pool. Outside a shop it also moves the game to
        /// the end-of-battle state so play continues.
        /// </summary>
        private void SkipPanel() {
            diceToDestroyAmount = 0;
            diceRecyclerEvent = false;
            OnAfterConfirming = null;

            OnHideDestroyDiceOnPoolCanvas.Raise();

            if (!mapHandler.IsShopSetup) {
                ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
            }

            if (confirmCanvas) {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(confirmCanvas.gameObject);
                confirmCanvas = null;
            }
        }

        /// <summary>
        /// Same cleanup as SkipPanel, but the game state is left untouched.
        /// </summary>
        private void BackPanel() {
            diceToDestroyAmount = 0;
            diceRecyclerEvent = false;
            OnAfterConfirming = null;

            OnHideDestroyDiceOnPoolCanvas.Raise();

            if (confirmCanvas) {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(confirmCanvas.gameObject);
                confirmCanvas = null;
            }
        }

        /// <summary>
        /// With the Stalking Jester omen active, starter-tier dice are filtered out of the base
        /// list; otherwise the base list is returned unchanged.
        /// </summary>
        protected override List<Dice> GetDiceToShowOnPoolCanvas(PlayerDiceInventoryData playerDiceInventoryData) {
            // Stalking Jester Omen
            if (ReferenceSingleton<MiscOmensHandler>.Instance.HasStalkingJesterOmen) {
                return base.GetDiceToShowOnPoolCanvas(playerDiceInventoryData).Where(dice => dice.DiceTier != ReferenceSingleton<AssetsReference>.Instance.StarterDieTier).ToList();
            }

            return base.GetDiceToShowOnPoolCanvas(playerDiceInventoryData);
        }

        /// <summary>
        /// Entry point for a plain destroy reward and, through OnDiceRecyclerEvent, for the
        /// recycler. The skip button is disabled only in a recycler round whose star-blessing
        /// action button is already pressed.
        /// </summary>
        public void OnDestroyDiceReward(int diceToDestroyAmount) {
            if (diceRecyclerEvent && destroyDieGainStarBlessingOneHeartOnlyRunModifierEventAction.ButtonPressed) {
                disableSkipRewardButtonOnShowPoolCanvas = true;
            } else {
                disableSkipRewardButtonOnShowPoolCanvas = false;
            }
            
            PopulateAllDiceTemporaryAndShowDestroyDicePool();
            // Stored after the show event is raised; it is first read in OnDiceConfirm.
            this.diceToDestroyAmount = diceToDestroyAmount;
        }

        /// <summary>
        /// Rebuilds the temporary inventory from scratch on every call, so it matches the real one
        /// after each destroy. In a recycler round any die of starterDiceTier is skipped: for
        /// example, 3 starter and 2 other dice show only the 2.
        /// </summary>
        private void PopulateAllDiceTemporaryAndShowDestroyDicePool() {
            playerAllDiceTemporary.ClearAllDices(false);

            for (int i = 0; i < playerAllDice.InventoryItems.Count; i++) {
                InventoryItem inventoryItem = playerAllDice.InventoryItems[i];

                if (diceRecyclerEvent && inventoryItem.dice.DiceTier != starterDiceTier) {
                    playerAllDiceTemporary.IncreaseDiceAmount(inventoryItem.dice, inventoryItem.amount, false, true, false, default(Vector2), false);
                } else if (!diceRecyclerEvent) {
                    playerAllDiceTemporary.IncreaseDiceAmount(inventoryItem.dice, inventoryItem.amount, false, true, false, default(Vector2), false);
                }
            }

            OnShowDestroyDiceOnPoolCanvas.Raise(playerAllDiceTemporary);
        }

        protected override string GetDicePoolNameTitle(PlayerDiceInventoryData playerDiceInventoryData) {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(destroyDieLocalizationID);
        }

        /// <summary>
        /// The flag must be set before OnDestroyDiceReward runs, because that method reads it to
        /// set the skip button and the dice filter.
        /// </summary>
        public void OnDiceRecyclerEvent(int diceToDestroyAmount) {
            diceRecyclerEvent = true;
            OnDestroyDiceReward(diceToDestroyAmount);
        }

        /// <summary>
        /// Example: with an amount of 2, the first confirm drops it to 1 and reshows the reduced
        /// pool, and the second drops it to 0 and finishes the round. An amount of 0 still ends
        /// after one confirm, since -1 passes the check.
        /// </summary>
        public void OnDiceConfirm(Dice dice) {
            // VFX & SFX
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(destroyDieSFX);
            ReferenceSingleton<VFXHandler>.Instance.SpawnVFX(destroyDieVFXPrefab, new Vector3(0, 0, -10), 4f);

            playerAllDice.DecreaseDiceAmount(dice, 1);
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DiceDestroyedAmount++;

            diceToDestroyAmount--;
            if (diceToDestroyAmount <= 0) {
                OnHideDestroyDiceOnPoolCanvas.Raise();
                
                // Diceshmith Event
                if (diceRecyclerEvent) {
                    // Rewards are checked in order: the star-blessing action, then the elder
                    // dicesmith action, and the star shards action when neither button was
                    // pressed.
                    if (destroyDieGainStarBlessingOneHeartOnlyRunModifierEventAction.ButtonPressed) {
                        destroyDieGainStarBlessingOneHeartOnlyRunModifierEventAction.DiceDestroyedGainReward();
                    } else if (elderDicesmithEventAction.ButtonPressed) {
                        elderDicesmithEventAction.DiceDestroyedGainReward();
                    }
                    else {
                        elderDicesmithStarShardsEventAction.DiceDestroyedGainReward();
                    }
                } else if (!mapHandler.IsShopSetup) {
                    ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                }

                // Stops the back button from working once the last die has been destroyed.
                canUseBackButton = false;

                diceRecyclerEvent = false;
                // The callback runs after the recycler flag is cleared, then is dropped so a later
                // round starts without it.
                OnAfterConfirming?.Invoke();
                OnAfterConfirming = null;
            } else {
                if (dontStoreConfirmCanvas) {
                    OnDontStoreConfirmCanvas.Raise();
                }

                // Shows the pool again without the destroyed die.
                PopulateAllDiceTemporaryAndShowDestroyDicePool();
            }
        }

        /// <summary>
        /// The returned closure puts this panel's canvas object, and any held confirm canvas, back
        /// into the object pool.
        /// </summary>
        protected override Action AfterFadeAction() {
            return () => {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(this.canvas.gameObject);
                if (confirmCanvas) {
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(confirmCanvas.gameObject);
                    confirmCanvas = null;
                }
            };
        }

        public void OnBackDestroyDicePanelButtonPressed() {
            // canUseBackButton is set by the base show method when going back is allowed, and
            // cleared after the last confirm.
            if (canUseBackButton == false) { return; }

            BackPanel();
        }

        public void OnSkipDestroyDicePanelButtonPressed() {
            SkipPanel();
        }

        public void OnDiceChosen(Dice dice) {
            // Marks a second panel as open, so the base escape handling is ignored while it is up.
            isAnyOtherPanelOpened = true;
        }

        public void OnCancelDestroyAndDuplicateButtonPressed() {
            // Deferred by one frame; after that the flag is cleared and the previews are rebuilt.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () => {
                isAnyOtherPanelOpened = false;
                PopulateDicePreviews();
            });
        }
    }
}
