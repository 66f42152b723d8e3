/*
 * Shared base for the destroy and duplicate pool panels, adding back, skip and pause-menu handling
 * on top of DicePoolPanel. Showing the pool sets flags that later calls read:
 * isAlreadyShowingPanel tells a repeated show from a first one, and canUseBackButton gates the
 * subclasses' back handlers. Hiding every dice panel resets these flags. With a joystick, going
 * back is offered through the glyph panel instead of the back button.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using System;
using DG.Tweening;
using FMODUnity;
using BayatGames.SaveGameFree.Serializers;
using GalreNia;
using GalreNia.Events;

namespace Astrea
{
    public class DestroyDuplicateForgeDicePoolPanel : DicePoolPanel
    {
        [Header("Pause Events")]
        [SerializeField] protected VoidEvent OnEnablePauseMenuByEscapeKey;
        [SerializeField] protected VoidEvent OnDisablePauseMenuByEscapeKey;

        /// <summary>
        /// Set by an event button click and cleared when all dice panels hide.
        /// </summary>
        protected bool isFromEventPanel;
        public bool IsFromEventPanel => isFromEventPanel;

        protected bool isShowingPanel;
        protected bool isAlreadyShowingPanel;

        protected bool canUseBackButton;

        protected bool isAnyOtherPanelOpened;
        
        protected bool disableSkipRewardButtonOnShowPoolCanvas;
        
        /// <summary>
        /// A joystick confirm calls DiceChosen on the selected preview. The preview must be a
        /// DicePreviewChooseDice; otherwise the as cast yields null and the call throws.
        /// </summary>
        protected override Action<DicePreview> GetJoystickConfirmButtonAction() {
            return (dicePreview) => { (dicePreview as DicePreviewChooseDice).DiceChosen(); };
        }

        private void DisableJoystickGoBackFunction() {
            isDisableJoystickGoBack = true;
            dicePanelJoystickKeyboardGlyphPanel.SetDisableGoBack(true);
            dicePanelJoystickKeyboardGlyphPanel.PopulateSelectInspectString();
        }
        
        private void EnableJoystickGoBack() {
            isDisableJoystickGoBack = false;
            dicePanelJoystickKeyboardGlyphPanel.SetDisableGoBack(false);
            dicePanelJoystickKeyboardGlyphPanel.PopulateSelectInspectBackString();
        }

        /// <summary>
        /// When going back is allowed, the back button still starts hidden and, for mouse and
        /// keyboard, escape opens the pause menu. A later confirm-purchase or reward call reveals
        /// the button.
        /// </summary>
        public override void OnShowPoolCanvas(PlayerDiceInventoryData playerDiceInventoryData) {
            if (canGoBack) {
                canUseBackButton = true;

                backButton.gameObject.SetActive(false);
                
                // this will enable the pausemenu
                if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
                    OnEnablePauseMenuByEscapeKey.Raise();
                }
            }
            
            // True when the panel was already showing before this call, as when a subclass reshows
            // the pool after a confirm. In that case the skip button is not re-enabled.
            isAlreadyShowingPanel = isShowingPanel;

            if (disableSkipRewardButtonOnShowPoolCanvas) {
                skipRewardButton.Disable();
            } else if (!isAlreadyShowingPanel) {
                skipRewardButton.Enable();
            }

            isShowingPanel = true;

            base.OnShowPoolCanvas(playerDiceInventoryData);
            
            // With a joystick, going back stays off until a confirm-purchase or reward call turns
            // it on.
            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) { return; }
            DisableJoystickGoBackFunction();
        }

        /// <summary>
        /// isOpened is cleared before the base hide runs.
        /// </summary>
        public override void OnHideAllDicePanel() {
            isDisableJoystickGoBack = false;

            isShowingPanel = false;
            // we are disabling this here because onHideAllDicePanel is called after onHideDicePanel
            // and it's on onHideDicePanel that this function is called
            isFromEventPanel = false;
            
            isOpened = false;
            base.OnHideAllDicePanel();
        }

        public virtual void OnEventButtonClick() {
            isFromEventPanel = true;
        }

        public void OnAfterConfirmPurchaseButtonPressed() {
            skipRewardButton.Disable();

            // Back is offered only on the first show of a round. With a joystick it is turned on
            // through the glyph panel; otherwise the back button appears and escape stops opening
            // the pause menu.
            if (canGoBack && !isAlreadyShowingPanel) {
                if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
                    EnableJoystickGoBack();
                    return;
                }
                backButton.gameObject.SetActive(true);
                OnDisablePauseMenuByEscapeKey.Raise();
            }
        }

        /// <summary>
        /// Same as the confirm-purchase path, but without the first-show check.
        /// </summary>
        public void OnShowBackButtonHideSkipButtonDiceReward() {
            if (canGoBack) {
                skipRewardButton.Disable();

                if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) {
                    EnableJoystickGoBack();
                    return;
                }
                backButton.gameObject.SetActive(true);
                OnDisablePauseMenuByEscapeKey.Raise();
            }
        }

        /// <summary>
        /// Escape is ignored while another panel is open.
        /// </summary>
        public override void OnEscapePress() {
            if (isAnyOtherPanelOpened) { return; }
            base.OnEscapePress();
        }
    }
}
