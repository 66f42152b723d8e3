/*
 * Forwards a keyboard escape press to the settings back button, but only while the settings panel
 * is open and neither the credits nor the erase sub-panel is open. The enter and exit methods keep
 * these three flags in step with the UI.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class BackButtonWithToggleBasedOnInputSettings : MonoBehaviour
    {
        [SerializeField, Header("Components")]
        private Button backButton;

        private bool isOnSettingsPanel;
        private bool isOnErasePanel;
        private bool isOnCreditsSettings;

        /// <summary>
        /// Joystick input is ignored here, so only keyboard escape triggers the back button.
        /// </summary>
        public void OnEscapePress()
        {
            if (!isOnSettingsPanel) return;
            if (isOnCreditsSettings) return;
            if (isOnErasePanel) return;
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;
            // The click is delayed one frame instead of being invoked at once during this escape
            // handler.
            InvokeAlternatives.InvokeAfterFrame(this, ()=>backButton.onClick.Invoke());
        }

        public void OnEnterSettingsButtonPressed()
        {
            isOnSettingsPanel = true;
        }

        public void OnExitSettingsButtonPressed()
        {
            isOnSettingsPanel = false;
        }

        public void OnInitializeCreditsSettings()
        {
            isOnCreditsSettings = true;
        }

        public void OnCreditsBackButtonPressedSettings()
        {
            isOnCreditsSettings = false;
        }

        public void OnErasePanelEnter()
        {
            isOnErasePanel = true;
        }

        public void OnErasePanelExit()
        {
            isOnErasePanel = false;
        }
    }
}
