/*
 * Shows the prompt that starts a daily run over a saved run, and lets a joystick drive its
 * buttons. OnEnterDailyRunNewGamePanel fades the panel in and marks it active one frame later.
 * Only while it is active does Update pass left, right, select, cancel and start input to
 * HandleItems, which moves a highlight index over the zoomable buttons and clicks the chosen one.
 * Mouse users click the buttons directly, and Escape presses the No button. The Yes path records
 * the saved run as a loss, restores the current character, dice and runes, and then starts the
 * daily run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Rewired;

namespace Astrea {
    public class DailyRunNewGamePanel : MonoBehaviour {
        [Header("Game Controller")]
        [SerializeField] private GameController gameController;
        [Header("Save Run Stats")]
        [SerializeField] private SaveRunStatsComponent saveRunStatsComponent;
        [SerializeField] private VictoryDefeatScorePanel victoryDefeatScorePanel;
        [Header("Components")]
        [SerializeField] private ZoomableInstance[] zoomableInstances;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private Button newGameButtonNo;

        /// <summary>
        /// Matches zoomableInstances index for index: buttons[i] is the Button on the same object,
        /// so the index used for highlighting also picks which button to click.
        /// </summary>
        private Button[] buttons;

        private bool isNewGamePanelActive;
        private int currentIndex;

        /// <summary>
        /// In demo mode buttons stays null; Update and OnEscapePress also return early in that
        /// mode.
        /// </summary>
        private void Awake() {
            if(gameController.IsDemo == true) {
                return;
            }
            buttons = new Button[zoomableInstances.Length];
            for(int i = 0; i < zoomableInstances.Length; i++) {
                buttons[i] = zoomableInstances[i].GetComponent<Button>();
            }
        }

        private void Update() {
            if(gameController.IsDemo == true) {
                return;
            }
            if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == false) {
                return;
            }
            if(isNewGamePanelActive == false) {
                return;
            }
            HandleItems();
        }

        /// <summary>
        /// Clears the old highlight before moving to index 0, so two buttons are never highlighted
        /// at once.
        /// </summary>
        private void ResetToFirstOption() {
            MouseExitOption(currentIndex);
            currentIndex = 0;
            MouseOverOption(currentIndex);
        }

        /// <summary>
        /// Only one input is handled per frame, checked in this order, so left wins if left and
        /// right both report true. Start jumps to the first option and clicks it at once, while
        /// cancel only moves the highlight back.
        /// </summary>
        private void HandleItems() {
            if(ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisLeft() == true) {
                PreviousOption();
            } else if(ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisRight()) {
                NextOption();
            } else if(ReferenceSingleton<InputManager>.Instance.GetSelectButtonUp()) {
                // The highlight is removed before the button's click listeners run.
                MouseExitOption(currentIndex);
                SelectOption(currentIndex);
            } else if(ReferenceSingleton<InputManager>.Instance.GetCancelButtonUp()) {
                ResetToFirstOption();
            } else if(ReferenceSingleton<InputManager>.Instance.GetStartButtonUp()) {
                ResetToFirstOption();
                SelectOption(currentIndex);
            }
        }

        /// <summary>
        /// Clamps instead of wrapping: pressing left on index 0 gives -1, which is set back to 0.
        /// </summary>
        private void PreviousOption() {
            MouseExitOption(currentIndex);
            currentIndex -= 1;
            if(currentIndex < 0) {
                currentIndex = 0;
            }
            MouseOverOption(currentIndex);
        }

        /// <summary>
        /// Clamps at the last index: with three options, index 2 plus one gives 3, which is set
        /// back to 2.
        /// </summary>
        private void NextOption() {
            MouseExitOption(currentIndex);
            currentIndex += 1;
            if(currentIndex >= zoomableInstances.Length) {
                currentIndex = zoomableInstances.Length - 1;
            }
            MouseOverOption(currentIndex);
        }

        /// <summary>
        /// Invoking onClick runs the listeners directly, whatever the Button's interactable state.
        /// </summary>
        public void SelectOption(int index) {
            buttons[index].onClick.Invoke();
        }

        private void MouseExitOption(int index) {
            zoomableInstances[index].OnMouseExit();
        }

        private void MouseOverOption(int index) {
            zoomableInstances[index].OnMouseOver();
        }

        public void OnEnterDailyRunNewGamePanel() {
            fadeCanvasGroup.Fade(true);
            // Activation waits one frame, so HandleItems does not also read the input that opened
            // the panel in this frame.
            InvokeAlternatives.InvokeAfterFrame(this, delegate {
                isNewGamePanelActive = true;
            });
            // A mouse user gets no starting highlight; a joystick user starts on the first button.
            if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == false) {
                return;
            }
            ResetToFirstOption();
        }

        public void OnExitDailyRunNewGamePanel() {
            fadeCanvasGroup.Fade(false);
            // Unlike entry, deactivation is immediate, so input stops being handled in this same
            // frame.
            isNewGamePanelActive = false;
        }

        /// <summary>
        /// Called when the input device changes. true means the mouse took over, so the joystick
        /// highlight is removed; false puts it back on the remembered index.
        /// </summary>
        public void OnInputChangedToMouseToggleObjects(bool value) {
            if(isNewGamePanelActive == false) {
                return;
            }
            if(value == true) {
                MouseExitOption(currentIndex);
            } else {
                MouseOverOption(currentIndex);
            }
        }

        public void OnDailyRunNewGameButtonYes() {
            // The current character, dice pool items and runes are copied first, because
            // LoadRunData replaces them with the saved run's data.
            Character tempCharacter = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;
            List<InventoryItem> inventoryItemList = ReferenceSingleton<AssetsReference>.Instance.SaveSystem.DicePool.InventoryItems.Duplicate();
            BattleActions.Rune[] playerRunes = ReferenceSingleton<AssetsReference>.Instance.SaveSystem.PlayerCurrentRunes.Runes.Duplicate();

            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.LoadRunData();
            // After loading, PlayerRunData describes the saved run, so this level is the saved
            // character's and is sent as both the before and after level.
            int playerObtainedPoints = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.GetCharacterLevel();

            // The abandoned run is saved and reported as a loss with zero score.
            saveRunStatsComponent.SaveRunStats(victory: false, runScoreXP: 0, astreaVictory: false, currentAstreaLevel: ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel);
            victoryDefeatScorePanel.SendEndOfTheRunAnalytics(victory: false, runScoreXP: 0, characterBeforeScoreLevel: playerObtainedPoints, characterLevel: playerObtainedPoints, isStartingNewRun: true);

            // The copies taken above are put back, so the new daily run starts from the current
            // selections rather than the saved run's.
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.SetCurrentCharacter(tempCharacter);
            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.DicePool.SetInventoryItems(inventoryItemList);
            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.PlayerCurrentRunes.SetRunes(playerRunes);

            ReferenceSingleton<AssetsReference>.Instance.GameController.SetIsDailyRun(true);
            ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.StartDailyRunButtonPressed();

            // Disabling the component stops Update, so no further joystick input reaches this
            // panel.
            this.enabled = false;
        }

        /// <summary>
        /// Escape is handled only for mouse and keyboard; with a joystick, cancel goes through
        /// HandleItems, which only resets the highlight.
        /// </summary>
        public void OnEscapePress() {
            if(gameController.IsDemo == true) {
                return;
            }
            if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == true) {
                return;
            }
            if(isNewGamePanelActive == false) {
                return;
            }
            newGameButtonNo.onClick.Invoke();
        }
    }
}
