/*
 * Runs the sealed pool pick screen, where the player moves dice one at a time from a temporary
 * inventory into the run's dice pool. Initialize registers the preview prefab with the pool
 * handler and raises an event carrying the temporary inventory to show it. Each choice moves one
 * die and lowers the remaining count shown in the title. When the count reaches zero, the panels
 * close and the game moves to the end-of-battle state.
 */
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea {
    public class SealedPoolDicePoolPanel : DicePoolPanel {
#region Names

        private const string diceRemainingID = "DiceRemaining";

#endregion

#region Dice Inventories

        [Header("Dice Inventories")]
        [SerializeField] private PlayerDiceInventoryData playerAllDiceTemporary;

#endregion

#region Evemts

        [SerializeField] private PlayerDiceInventoryDataEvent OnShowChooseDiceOnPoolCanvas;

#endregion

#region Dice Recycler Services

        [Header("Dice Recycler Event")]
        [SerializeField] private Canvas canvas;
        [SerializeField] private GalreNia.Variables.CameraReference dicePreviewCameraReference;

#endregion

#region Debug

        /// <summary>
        /// Starts at 8 picks. It is shown in the inspector but not serialized, so each new panel
        /// instance starts from this value.
        /// </summary>
        [ShowNonSerializedField] private int diceToPickAmount = 8;

#endregion
#region Func

        private void Start() {
            canvas.worldCamera = dicePreviewCameraReference.value;
        }

        public void Initialize() {
            ReferenceSingleton<PoolHandler>.Instance.AddPool(dicePreviewPrefab);
            OnShowChooseDiceOnPoolCanvas.Raise(playerAllDiceTemporary);
        }

        protected override string GetDicePoolNameTitle(PlayerDiceInventoryData playerDiceInventoryData) {
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(diceRemainingID), diceToPickAmount);
        }

        protected override System.Action<DicePreview> GetJoystickConfirmButtonAction() {
            return (dicePreview) => { (dicePreview as DicePreviewSealedPool).DiceChosen(); };
        }

        protected override System.Action AfterFadeAction() {
            // After the fade, the panel's parent GameObject is destroyed, taking this panel with
            // it.
            return () => { Destroy(this.transform.parent.gameObject); };
        }

        public void OnSealedPoolDiceChosen(Dice dice) {
            // The run's pool gains one copy and the temporary inventory loses one, so the list
            // shown again below reflects the choice.
            ReferenceSingleton<AssetsReference>.Instance.DicePool.IncreaseDiceAmount(dice, 1, false, true, true);
            playerAllDiceTemporary.DecreaseDiceAmount(dice, 1);

            --diceToPickAmount;
            if(diceToPickAmount <= 0) {
                ReferenceSingleton<InputManager>.Instance.DisableAllDicePanelJoystickInput(true);
                if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsedDynamicInput()) {
                    ReferenceSingleton<InputManager>.Instance.ResetPreviousIndexes();
                }
                OnHideAllDicePanel();
                ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
            }
            else {
                OnShowPoolCanvas(playerAllDiceTemporary);
                if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsedDynamicInput()) {
                    // The glyph text is refreshed one frame after the pool canvas is shown again.
                    InvokeAlternatives.InvokeAfterFrame(this, () => {
                        dicePanelJoystickKeyboardGlyphPanel.PopulateSelectInspectHideString();
                    }, false);
                }
            }
        }
#endregion
    }
}
