/*
 * Switches the run-customization screen between a modifiers tab and a virtues tab, fading the
 * whole canvas in and out. Opening and closing raise the show or hide event of the current tab,
 * and a tab change hides the old tab before showing the new one. The current tab is kept after
 * closing, so reopening shows the last tab. With a joystick, the shoulder buttons click the tab
 * buttons rather than changing the tab directly.
 */
using UnityEngine;
using UnityEngine.UI;
using GalreNia.Events;

namespace Astrea
{
    public class RunCustomizationCanvas : MonoBehaviour
    {
        public enum PanelState
        {
            Modifiers,
            Virtues
        }

        #region Fields
        [Header("Components")]
        [SerializeField]
        private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField]
        private GameObject canvasTabCursor;

        [Header("Events Show Panel")]
        [SerializeField]
        private VoidEvent OnShowModifiersPanel;
        [SerializeField]
        private VoidEvent OnShowVirtuesPanel;
        [Header("Events Hide Panel")]
        [SerializeField]
        private VoidEvent OnHideModifiersPanel;
        [SerializeField]
        private VoidEvent OnHideVirtuesPanel;

        [Header("Settings Tab Button")]
        [SerializeField]
        private Button settingsTabModifiersPanelButton;
        [SerializeField]
        private Button settingsTabVirtuesPanelButton;

        /// <summary>
        /// Set on open and cleared on close; shoulder input is ignored while it is false.
        /// </summary>
        private bool isOnRunCustomizationCanvas;
        #endregion

        /// <summary>
        /// Starts as Modifiers, the enum's first value.
        /// </summary>
        private PanelState currentPanelState;

        private InputManager inputManageer => ReferenceSingleton<InputManager>.Instance;

        private void Update()
        {
            if (!inputManageer.IsJoystickBeingUsed)
            {
                return;
            }

            if (!isOnRunCustomizationCanvas)
            {
                return;
            }

            if (inputManageer.GetRightShoulderButtonUp() == true)
            {
                NextState();
            }
            else if (inputManageer.GetLeftShoulderButtonUp() == true)
            {
                PreviousState();
            }
        }

        /// <summary>
        /// There is no wrap: the right shoulder acts only from Modifiers and the left shoulder only
        /// from Virtues.
        /// </summary>
        private void NextState()
        {
            switch (currentPanelState)
            {
                case PanelState.Modifiers:
                    settingsTabVirtuesPanelButton.onClick.Invoke();
                    break;
            }
        }

        private void PreviousState()
        {
            switch (currentPanelState)
            {
                case PanelState.Virtues:
                    settingsTabModifiersPanelButton.onClick.Invoke();
                    break;
            }
        }

        private void Hide()
        {
            HideCurrentPanel();
            fadeCanvasGroup.Fade(false);
        }

        public void GoBack()
        {
            OnHideRunCustomizationCanvas();
        }

        private void ShowCurrentPanel()
        {
            switch (currentPanelState)
            {
                case PanelState.Modifiers:
                    OnShowModifiersPanel.Raise();
                    break;
                case PanelState.Virtues:
                    OnShowVirtuesPanel.Raise();
                    break;
            }
        }

        private void HideCurrentPanel()
        {
            switch (currentPanelState)
            {
                case PanelState.Modifiers:
                    OnHideModifiersPanel.Raise();
                    break;
                case PanelState.Virtues:
                    OnHideVirtuesPanel.Raise();
                    break;
            }
        }

        /// <summary>
        /// Clicking the tab already shown does nothing, so that tab's hide and show events are not
        /// raised again.
        /// </summary>
        private void TryToSwitchToNewState(PanelState newPanelState)
        {
            if (currentPanelState == newPanelState)
            {
                return;
            }

            HideCurrentPanel();
            currentPanelState = newPanelState;
            ShowCurrentPanel();
        }

        /// <summary>
        /// Also activates the tab cursor before showing the current tab.
        /// </summary>
        public void OnShowRunCustomizationCanvas()
        {
            isOnRunCustomizationCanvas = true;
            fadeCanvasGroup.Fade(true);
            canvasTabCursor.SetActive(true);
            ShowCurrentPanel();
        }

        /// <summary>
        /// GoBack routes here, fading the canvas out and hiding the current tab.
        /// </summary>
        public void OnHideRunCustomizationCanvas()
        {
            isOnRunCustomizationCanvas = false;
            fadeCanvasGroup.Fade(false);
            HideCurrentPanel();
        }

        public void OnTabPressedModifiers()
        {
            TryToSwitchToNewState(PanelState.Modifiers);
        }

        public void OnTabPressedVirtues()
        {
            TryToSwitchToNewState(PanelState.Virtues);
        }
    }
}
