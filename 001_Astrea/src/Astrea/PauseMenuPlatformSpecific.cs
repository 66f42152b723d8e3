/*
 * Lets a joystick drive the pause menu. While the game is paused, Update turns vertical-axis,
 * select, cancel and start input (joystick or default keys) into moving a highlight index over the
 * options list. The highlight is shown through each ZoomableInstance's OnMouseOver/OnMouseExit,
 * and the highlighted Button's onClick is invoked on select. When not paused, start clicks the
 * settings button. The public handlers set flags while the settings, quit or main-menu panel is
 * open, which stops navigation; closing one re-highlights the remembered option. Start must fill
 * the button array before Update selects anything.
 */
using UnityEngine.UI;

namespace Astrea
{
    public class PauseMenuPlatformSpecific : PlatformSpecificUtilityWithDefaultKeysUpdate
    {
        #region Public Methods

        public void OnOptionsButtonPressed()
        {
            // Waits one frame, then moves the highlight to the resume entry.
            if (inputManager.IsJoystickBeingUsed) 
                InvokeAlternatives.InvokeAfterFrame(this, () => { MouseOverOnResume(); });
        }

        public void OnEnterSettingsButtonPressed()
        {
            if (inputManager.IsJoystickBeingUsed) 
                isOnSettings = true;
        }

        public void OnExitSettingsButtonPressed()
        {
            if (inputManager.IsJoystickBeingUsed)
            {
                MouseOverOption(currentIndex);
                // The flag is cleared only after 0.35 seconds, so Update keeps ignoring menu input
                // for that span after settings closes.
                InvokeAlternatives.InvokeRealtime(this, 0.35f, () => { isOnSettings = false; });
            }
        }

        public void OnEnterQuitPanel()
        {
            if (inputManager.IsJoystickBeingUsed)
                isOnQuitPanel = true;
        }

        public void OnExitQuitPanel()
        {
            if (inputManager.IsJoystickBeingUsed)
            {
                MouseOverOption(currentIndex);
                // Clearing the flag a frame later keeps Update skipping the frame in which the
                // panel closed.
                InvokeAlternatives.InvokeAfterFrame(this, () => { isOnQuitPanel = false; });
            }
        }

        public void OnEnterMainMenPanel()
        {
            if (inputManager.IsJoystickBeingUsed)
                isOnMainMenuPanel = true;
        }

        public void OnExitMainMenuPanel()
        {
            if (inputManager.IsJoystickBeingUsed)
            {
                MouseOverOption(currentIndex);
                InvokeAlternatives.InvokeAfterFrame(this, () => { isOnMainMenuPanel = false; });
            }
        }

        #endregion
    
        #region Serialized Fields

        [UnityEngine.Header("References")]
        [UnityEngine.SerializeField] private ZoomableInstance[] removeOptions;
        [UnityEngine.SerializeField] private System.Collections.Generic.List<ZoomableInstance> options;

        [UnityEngine.SerializeField]
        private GalreNia.Variables.ZoomableInstanceReference SettingsButtonZoomableInstanceReference;
    
        /// <summary>
        /// Position of the resume entry in options; start while paused and MouseOverOnResume both
        /// target it.
        /// </summary>
        [UnityEngine.SerializeField] private const int RESUME_INDEX = 0;
    
        #endregion 
    
        #region Private Fields

        /// <summary>
        /// Filled in Start, parallel to options: entry i belongs to options[i].
        /// </summary>
        private UnityEngine.UI.Button[] buttons;
        private PauseMenuButton[] pauseMenuButtons;

        private bool isOnSettings;
        private bool isOnQuitPanel;
        private bool isOnMainMenuPanel;

        private int currentIndex;

        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;
    
        #endregion 
    
        #region Methods

        private void Start()
        {
            // Sized from options once, so the options list should not change length after Start.
            buttons = new Button[options.Count];
            pauseMenuButtons = new PauseMenuButton[options.Count];

            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i] = options[i].GetComponent<Button>();
                pauseMenuButtons[i] = options[i].GetComponent<PauseMenuButton>();
            }
        }

        private void Update()
        {
            // With mouse input, or while any sub-panel is open, the menu is left alone.
            if (!inputManager.IsJoystickBeingUsed || isOnSettings || isOnQuitPanel || isOnMainMenuPanel) 
                return;

            if (ReferenceSingleton<InputManager>.Instance.IsPaused)
            {
                // The bitwise | evaluates both operands, so the default-key checks run every
                // paused frame even when the axis already fired.
                bool inputUp = inputManager.GetVerticalAxisUp() | HasDefaultKeyboardUp();
                bool inputDown = inputManager.GetVerticalAxisDown() | HasDefaultKeyboardDown();
                bool inputSelect = inputManager.GetSelectButtonUp() | HasDefaultKeyboardSelect();

                // Runs after the three reads each paused frame, whether or not any input was seen.
                UpdateDefaultKeysInput();
            
                HandleOptions(inputUp, inputDown, inputSelect);
            }
            else
            {
                if (inputManager.GetStartButtonUp())
                {
                    SettingsButtonZoomableInstanceReference.Value.GetComponent<MouseOverButtons>().ClickButton();
                }
            }
        }

        /// <summary>
        /// Only the first matching input in this order acts per frame: up, down, select, cancel,
        /// start. Moves clamp rather than wrap: with 4 options at index 3, down keeps the index at
        /// 3.
        /// </summary>
        private void HandleOptions(bool axisUp, bool axisDown, bool select)
        {
            if (axisUp)
            {
                MouseExitOption(currentIndex);

                currentIndex--;

                if (currentIndex < 0) 
                    currentIndex = 0;

                MouseOverOption(currentIndex);
            }
            else if (axisDown)
            {
                MouseExitOption(currentIndex);
            
                currentIndex++;

                if (currentIndex >= options.Count) 
                    currentIndex = options.Count - 1;
            
                MouseOverOption(currentIndex);
            }
            else if (select)
            {
                // The highlight is removed but currentIndex is kept, so closing a panel can
                // restore it.
                MouseExitOption(currentIndex);
            
                SelectOption(currentIndex);
            }
            else if (inputManager.GetCancelButtonUp())
            {
                MouseExitOption(currentIndex);
            
                currentIndex = 0;

                MouseOverOption(currentIndex);
            }
            else if (inputManager.GetStartButtonUp())
            {
                MouseExitOption(currentIndex);
            
                // Activates resume without changing currentIndex.
                SelectOption(RESUME_INDEX);
            }
        }

        private void SelectOption(int index)
        {
            // The index is not range-checked; callers keep it inside 0..options.Count-1.
            buttons[index].onClick.Invoke();
        }

        private void MouseExitOption(int index)
        {
            options[index].OnMouseExit();
        }

        private void MouseOverOption(int index)
        {
            options[index].OnMouseOver();
        }

        private void MouseOverOnResume()
        {
            // The previous highlight is not exited here; only the resume entry is marked.
            currentIndex = RESUME_INDEX;

            MouseOverOption(currentIndex);
        }
    
        #endregion 
    }
}
