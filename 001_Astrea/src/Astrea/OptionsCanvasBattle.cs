/*
 * Battle-scene options menu that opens the pause and settings view from the options button or from
 * keyboard escape. Escape is refused while any tracked panel is open. Other components report
 * panel open and close events through the many On... methods, which set a set of boolean flags.
 * Several flags are cleared one frame later through a coroutine host rather than at once. This
 * keeps an escape press handled in the same frame as a close from treating the screen as free.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Astrea
{
    public class OptionsCanvasBattle : OptionsCanvas
    {
        [SerializeField, Header("Components")] private FadeCanvasGroup pauseMenuFadeCanvasGroup;
        [SerializeField] private GameObject escButtonResumeListener;
        [SerializeField] protected BatchToggleActive showPause;
        
        [SerializeField, Header("Canvas Group")] 
        private CanvasGroup settingsPanelCanvasGroup;
        [SerializeField] private CanvasGroup mainMenuPanelCanvasGroup;
        [SerializeField] private CanvasGroup quitPanelFadeCanvasGroup;
        
        [SerializeField, Header("Playing On Mouse")] private GalreNia.Variables.FMODEventReferenceReference settingsButtonClick;
        
        /// <summary>
        /// Set by the matching enter and exit callbacks. Each one blocks escape from opening
        /// settings.
        /// </summary>
        private bool isOnQuitPanel, isOnMainMenuPanel, isOnCreditsSettings, isOnErasePanel;
        /// <summary>
        /// A single flag, not a count: one ClosePanel clears it even after several OpenPanel calls.
        /// </summary>
        private bool isAnyOtherPanelOpened;
        /// <summary>
        /// Set when a dice is chosen for a confirm step and cleared when the related pool panel
        /// hides or the action is cancelled.
        /// </summary>
        private bool isAnyConfirmPanelOpened;
        private bool isMapOpened;

        /// <summary>
        /// Opens the pause menu and the options panel together. Once the options fade's callback
        /// runs, the three sub-panel canvas groups stop blocking raycasts and the escape resume
        /// listener is activated.
        /// </summary>
        private void OpenSettings()
        {
            ReferenceSingleton<InputManager>.Instance.OptionsButtonPressed();
            showPause.Play();
            pauseMenuFadeCanvasGroup.Fade(true);
            pauseMenuFadeCanvasGroup.GetComponent<CanvasGroup>().interactable = true;
            fadeCanvasGroup.Fade(true, () => {
                settingsPanelCanvasGroup.blocksRaycasts = false;
                mainMenuPanelCanvasGroup.blocksRaycasts = false;
                quitPanelFadeCanvasGroup.blocksRaycasts = false;
                escButtonResumeListener.SetActive(true);
            });
        }

        public void OpenPanel()
        {
            isAnyOtherPanelOpened = true;
        }

        /// <summary>
        /// Clearing is delayed one frame on the shared coroutine host instead of this component.
        /// </summary>
        public void ClosePanel()
        {
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, () => {isAnyOtherPanelOpened = false;});
        }

        public override void OnOptionsButtonPressed()
        {
            OpenSettings();
        }

        /// <summary>
        /// Escape here only opens settings, and only when no joystick is in use and every blocking
        /// flag is false.
        /// </summary>
        public override void OnEscapePressListener()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            if (isOnQuitPanel || isOnMainMenuPanel || isOnCreditsSettings || isOnErasePanel)
            {
                return;
            }

            if (isAnyOtherPanelOpened)
            {
                return;
            }

            if (isAnyConfirmPanelOpened)
            {
                return;
            }

            if (isMapOpened)
            {
                return;
            }

            // If the options panel is already active, this press does nothing.
            if (!optionsPanel.activeSelf)
            {
                settingsButtonClick.PlaySFX();
                OpenSettings();
            }
        }
        
        /// <summary>
        /// The resume listener is turned off first. The options panel is deactivated only in the
        /// fade-out callback, so it stays visible while fading.
        /// </summary>
        public void ResumeButtonPressed()
        {
            escButtonResumeListener.SetActive(false);
            pauseMenuFadeCanvasGroup.Fade(false);
           fadeCanvasGroup.Fade(false, () => 
               {
                    optionsPanel.SetActive(false);
                });
        }

        public void OnEnterQuitPanel()
        {
            isOnQuitPanel = true;
        }

        /// <summary>
        /// Leaving the quit or main-menu sub-panel reactivates the escape resume listener.
        /// </summary>
        public void OnExitQuitPanel()
        {
            isOnQuitPanel = false;
            escButtonResumeListener.SetActive(true);
        }
        public void OnEnterMainMenuPanel()
        {
            isOnMainMenuPanel = true;
        }

        public void OnExitMainMenPanel()
        {
            isOnMainMenuPanel = false;
            escButtonResumeListener.SetActive(true);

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

        public void OnShowHeartsPreview()
        {
            OpenPanel();
        }

        public void OnHideHeartsPreview()
        {
            ClosePanel();
        }

        public void OnShowPoolCanvas(PlayerDiceInventoryData playerDiceInventoryData)
        {
            OpenPanel();
        }

        public void OnHideAllDicePanel()
        {
            ClosePanel();
        }
        
        public void OnInitializeCompanionPreviewPanel()
        {
            OpenPanel();
        }
        
        public void OnChangeCompanion()
        {
            OpenPanel();
        }

        public void OnChooseCompanionToDuplicate()
        {
            OpenPanel();
        }
        
        public void OnHideCompanionPreviewPanel()
        {
            ClosePanel();
        }
        
        /// <summary>
        /// Opening sets the flag at once. Closing clears it a frame later, like ClosePanel.
        /// </summary>
        public void OnToggleMap(bool value)
        {
            if (value)
            {
                isMapOpened = true;
                return;
            }
            
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, () => { isMapOpened = false; });
        }

        /// <summary>
        /// Unlike ClosePanel, this clears the flag immediately and without a delay.
        /// </summary>
        public void OnEnablePauseMenuByEscapeKey()
        {
            isAnyOtherPanelOpened = false;
        }

        public void OnDisablePauseMenuByEscapeKey()
        {
            isAnyOtherPanelOpened = true;
        }

        /// <summary>
        /// The three hide methods clear the confirm flag at once, while the panel flag is cleared
        /// on the next frame.
        /// </summary>
        public void OnHideDuplicateDiceOnPoolCanvas()
        {
            ClosePanel();
            isAnyConfirmPanelOpened = false;
        }
        
        public void OnHideDestroyDiceOnPoolCanvas()
        {
            ClosePanel();
            isAnyConfirmPanelOpened = false;
        }

        public void OnHideForgeDicePoolCanvas()
        {
            ClosePanel();
            isAnyConfirmPanelOpened = false;
        }

        /// <summary>
        /// The dice arguments are not read. Only the flag is set.
        /// </summary>
        public void OnDiceChosen(Dice dice)
        {
            isAnyConfirmPanelOpened = true;
        }
        
        public void OnDiceFaceToForgeChosen(List<Dice> dice)
        {
            isAnyConfirmPanelOpened = true;
        }

        /// <summary>
        /// Both cancel paths clear the confirm flag one frame later.
        /// </summary>
        public void OnCancelDestroyAndDuplicateButtonPressed()
        {
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, () => { isAnyConfirmPanelOpened = false; });
        }
        
        public void OnCancelForge()
        {
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, () => { isAnyConfirmPanelOpened = false; });
        }

        public void OnShowDicePreview(Dice dice)
        {
            OpenPanel();
        }
        
        public void OnHideDicePreview()
        {
            ClosePanel();
        }

        public void OnShowModifiersPanel()
        {
            OpenPanel();
        }

        public void OnHideModifiersPanel()
        {
            ClosePanel();
        }
    }
}
