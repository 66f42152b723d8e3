/*
 * Confirmation panel for starting a new game while a saved run exists. OnEnterNewGamePanel starts
 * the game at once in demo builds, or when there is no run seed or the tutorial has not been
 * played. Otherwise it fades the panel in and marks it active one frame later. While the panel is
 * active and a joystick is in use, Update maps horizontal, select, cancel and start input onto a
 * highlight index shared by zoomableInstances and buttons. OnNewGameButtonYes records the saved
 * run as ended, then starts a fresh game with the character held before loading.
 */
using GalreNia.Events;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea 
{
    /// <summary>
    /// Class for controlling the new game panel.
    /// </summary>
    public class NewGamePanel : MonoBehaviour
    {
        #region Inspector fields
        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;

        [Header("Game Controller")]
        [SerializeField] private GameController gameController;

        [Header("Save Run Stats")]
        [SerializeField] private SaveRunStatsComponent saveRunStatsComponent;

        [SerializeField] private VictoryDefeatScorePanel victoryDefeatScorePanel;
        
        [Header("Components")]
        [SerializeField] private ZoomableInstance[] zoomableInstances;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private Button newGameButtonNo;
        #endregion

        #region Private fields
        /// <summary>
        /// Parallel to zoomableInstances by index. It stays null in demo builds because Awake
        /// returns early.
        /// </summary>
        private Button[] buttons;

        private bool isNewGamePanelActive;

        /// <summary>
        /// Shared index into zoomableInstances and buttons. PreviousOption and NextOption keep it
        /// within 0 to Length - 1.
        /// </summary>
        private int currentIndex = 0;
        #endregion

        #region Methods
        #region LifeCycle
        private void Awake()
        {
            if(gameController.IsDemo) return;

            // Each zoomable instance needs a Button on the same GameObject. Otherwise its slot is
            // null and SelectOption fails for that index.
            buttons = new Button[zoomableInstances.Length];

            for(int i = 0; i < zoomableInstances.Length; i++)
                buttons[i] = zoomableInstances[i].GetComponent<Button>();
        }

        private void Update()
        {
            if(gameController.IsDemo) return;

            // Mouse users click the buttons directly, so Update only handles joystick input while
            // the panel is active.
            if(!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;
            if(!isNewGamePanelActive) return;

            HandleItems();
        }
        #endregion

        #region Joystick
        private void ResetToFirstOption()
        {
            MouseExitOption(currentIndex);
            currentIndex = 0;
            MouseOverOption(currentIndex);
        }
        
        private void HandleItems()
        {
            // Inputs are checked in a fixed priority order, and each branch returns, so at most
            // one action runs per frame.
            if(ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisLeft())
            {
                PreviousOption();
                return;
            }

            if(ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisRight())
            {
                NextOption();
                return;
            }

            if(ReferenceSingleton<InputManager>.Instance.GetSelectButtonUp())
            {
                // The highlight is removed before the click is invoked, so the option does not
                // stay zoomed after it is chosen.
                MouseExitOption(currentIndex);
                SelectOption(currentIndex);
                return;
            }

            if(ReferenceSingleton<InputManager>.Instance.GetCancelButtonUp())
            {
                ResetToFirstOption();
                return;
            }

            // Start always moves to the first option and selects it, whatever is highlighted.
            if(ReferenceSingleton<InputManager>.Instance.GetStartButtonUp())
            {
                ResetToFirstOption();
                SelectOption(currentIndex);
                return;
            }
        }

        private void PreviousOption()
        {
            MouseExitOption(currentIndex);
            currentIndex--;
            // The index is clamped, not wrapped. At index 0, Left stays at 0. With two options,
            // Right from index 1 stays at 1.
            if(currentIndex < 0) 
                currentIndex = 0;
            
            MouseOverOption(currentIndex);
        }

        private void NextOption()
        {          
            MouseExitOption(currentIndex);
            currentIndex++;
            if(currentIndex >= zoomableInstances.Length) 
                currentIndex = zoomableInstances.Length - 1;
            
            MouseOverOption(currentIndex);
        }

        /// <summary>
        /// Public, and the index is not bounds-checked. Callers must pass a value within buttons.
        /// </summary>
        public void SelectOption(int index)
        {
            buttons[index].onClick.Invoke();
        }

        private void MouseExitOption(int index)
        {
            zoomableInstances[index].OnMouseExit();
        }
        
        private void MouseOverOption(int index)
        {
            zoomableInstances[index].OnMouseOver();
        }
        #endregion

        #region Events
        public void OnEnterNewGamePanel()
        {
            if(gameController.IsDemo)
            {
                gameController.NewGame();
                return;
            }

            // The panel appears only when a saved run seed exists and the tutorial has been
            // played. In every other case a new game starts directly.
            if(!saveSystem.HasRunSeedKey() || !saveSystem.PlayerAlreadyPlayedTutorial())
            {
                gameController.NewGame();
                return;
            }

            fadeCanvasGroup.Fade(true, null, -1);

            // The flag is set after one frame, so Update does not read input until the frame after
            // the panel opens.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                isNewGamePanelActive = true;
            });

            // With the mouse nothing is highlighted. With a joystick the first option is
            // highlighted.
            if(!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;

            ResetToFirstOption();
        }

        public void OnExitNewGamePanel()
        {
            fadeCanvasGroup.Fade(false, null, -1);
            isNewGamePanelActive = false;
        }

        /// <summary>
        /// true removes the highlight from the current option; false puts it back on currentIndex.
        /// </summary>
        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            if(!isNewGamePanelActive) return;

            if(value)
                MouseExitOption(currentIndex);
            else
                MouseOverOption(currentIndex);
        }

        public void OnNewGameButtonYes()
        {
            // The current character is read before LoadRunData and set back afterwards, so the new
            // game uses the character held before the saved run was loaded.
            Character character = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;
            saveSystem.LoadRunData();
            // Read after LoadRunData, so this is the loaded run's character level. It is passed as
            // both level arguments below.
            int level = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.GetCharacterLevel();

            // The loaded run's stats and end-of-run analytics are recorded with its Astrea level
            // before the new game starts.
            saveRunStatsComponent.SaveRunStats(false, 0, false, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel);
            victoryDefeatScorePanel.SendEndOfTheRunAnalytics(false, 0, level, level, true);

            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.SetCurrentCharacter(character);

            gameController.SetIsDailyRun(false);
            gameController.NewGame();

            // Disabling the component stops Update, so no further joystick input is handled by
            // this panel.
            enabled = false;
        }
        
        public void OnEscapePress()
        {
            if(gameController.IsDemo) return;

            // Escape is handled here only for non-joystick input. Joystick cancel goes through
            // HandleItems instead.
            if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;
            if(!isNewGamePanelActive) return; 

            newGameButtonNo.onClick.Invoke();
        }

        /// <summary>
        /// Unlike OnEscapePress, this path has no demo, input or active-panel checks.
        /// </summary>
        public void GoBack()
        {
            newGameButtonNo.onClick.Invoke();
        }
        #endregion
        #endregion
    }
}
