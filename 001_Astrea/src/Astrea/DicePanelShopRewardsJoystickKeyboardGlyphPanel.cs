/*
 * Drives the hint panel of dice panels, shop and reward screens, picking glyph sets as the
 * selection moves to dice previews, rewards, buttons or companion previews and as inspect mode
 * toggles. Selection handlers first decide whether the panel is shown, from the component or type
 * of the selected instance. They then choose which set, based on the game state and two optional
 * inspector features. One is a skip button whose inactive state brings in a back glyph; the other
 * is a dice/companion switch button that supplies the label id for the ShowDiceOrSentinel slot.
 * The set last shown through a selection handler is kept so that a press of that button can
 * relabel it.
 */
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class DicePanelShopRewardsJoystickKeyboardGlyphPanel : JoystickKeyboardGlyphPanelBase
    {
        [SerializeField] private InputStringEnum[] selectInspectInputStrings;
        [SerializeField] private InputStringEnum[] selectInspectHideInputStrings;
        [SerializeField] private InputStringEnum[] forgeInspectInputStrings;
        [SerializeField] private InputStringEnum[] nonRewardDicePanelNonInspectInputString;
        [SerializeField] private InputStringEnum[] selectInspectBackInputStrings;
    
        /// <summary>
        /// skipButton is only read when hasSkipButton is set, thanks to short-circuiting, so it may
        /// be left empty otherwise.
        /// </summary>
        [Header("Duplicate Destroy Forge Panel")]
        [SerializeField] private bool hasSkipButton;
        [SerializeField, ShowIf("hasSkipButton")] private GameObject skipButton;

        /// <summary>
        /// When this is enabled, switchBetweenDiceCompanionButton must be assigned, because the
        /// select paths read its ShowingCompanion flag and label ids.
        /// </summary>
        [Header("Components")]
        [SerializeField] private bool enableSwitchBetweenDiceCompanionButton;
        [SerializeField, ShowIf("enableSwitchBetweenDiceCompanionButton")] private
        SwitchBetweenDiceCompanionButton switchBetweenDiceCompanionButton;

        /// <summary>
        /// This holds the base set last recorded by a selection handler and is reused by
        /// OnSwitchBetweenDiceCompanionButtonPressed. It is null until the dice-preview or select
        /// path has run once. The pool-state branch returns before assigning it, so it keeps its
        /// previous value there.
        /// </summary>
        private InputStringEnum[] lastInputStrings;

        /// <summary>
        /// Only OnToggleInspectModeShopReward reads this; when it is set, it keeps the back set
        /// from being chosen there.
        /// </summary>
        private bool disableGoBack;
        public void SetDisableGoBack(bool value)
        {
            disableGoBack = value;
        }

        public void PopulateSelectInspectBackString()
        {
            PopulateJoystickKeyboardGlyphPanel(selectInspectBackInputStrings);
        }

        public void PopulateSelectInspectString()
        {
            PopulateJoystickKeyboardGlyphPanel(selectInspectInputStrings);
        }

        public void PopulateSelectInspectHideString()
        {
            PopulateJoystickKeyboardGlyphPanel(selectInspectHideInputStrings);
        }

        /// <summary>
        /// The checks run in a fixed order: a DicePreview component first, then reward, omen reward
        /// or MouseOverButtons types, then a Button component, which counts only when interactable.
        /// Anything else fades the panel out. A die in ChooseDiceOnPoolState gets the hide set with
        /// no switch label.
        /// </summary>
        public void OnMovedToNewZoomableInstanceShopReward(ZoomableInstance zoomableInstance)
        {
            DicePreview dicePreview = zoomableInstance.GetComponent<DicePreview>();
            if(dicePreview != null)
            {
                OnFadeCanvasGroup(true);

                if(GameStateManager.Instance.CurrentState == GameStateManager.Instance.ChooseDiceOnPoolState)
                {
                    PopulateJoystickKeyboardGlyphPanel(selectInspectHideInputStrings);
                    return;
                }

                lastInputStrings = selectInspectInputStrings;
                // While the companion is showing, the label id is ShowDiceID; otherwise it is
                // ShowCompanionID. It reaches only slots whose entry is ShowDiceOrSentinel.
                if(enableSwitchBetweenDiceCompanionButton)
                {
                    if(switchBetweenDiceCompanionButton.ShowingCompanion)
                    {
                        PopulateJoystickKeyboardGlyphPanel(selectInspectInputStrings, switchBetweenDiceCompanionButton.ShowDiceID);
                        return;
                    }
                    PopulateJoystickKeyboardGlyphPanel(selectInspectInputStrings, switchBetweenDiceCompanionButton.ShowCompanionID);
                    return;
                }
                PopulateJoystickKeyboardGlyphPanel(selectInspectInputStrings);
                return;
            }

            if(zoomableInstance is RewardZoomableInstance ||
            zoomableInstance is OmenRewardZoomableInstance ||
            zoomableInstance is MouseOverButtons)
            {
                ShowCanvasGroupAndPopulateGlyphPanelWithSelectInputStrings();
                return;
            }

            Button button = zoomableInstance.GetComponent<Button>();
            if(button != null)
            {
                if(button.interactable)
                {
                    ShowCanvasGroupAndPopulateGlyphPanelWithSelectInputStrings();
                    return;
                }

                OnFadeCanvasGroup(false);
                return;
            }
            OnFadeCanvasGroup(false);
            return;
        }

        /// <summary>
        /// This is shared by the reward, omen, MouseOverButtons and interactable-button cases, and
        /// it records the base select set for later relabelling.
        /// </summary>
        private void ShowCanvasGroupAndPopulateGlyphPanelWithSelectInputStrings()
        {
            OnFadeCanvasGroup(true);
            lastInputStrings = selectInputStrings;
            if(enableSwitchBetweenDiceCompanionButton)
            {
                if(switchBetweenDiceCompanionButton.ShowingCompanion)
                {
                    PopulateJoystickKeyboardGlyphPanel(selectInputStrings, switchBetweenDiceCompanionButton.ShowDiceID);
                    return;
                }
                PopulateJoystickKeyboardGlyphPanel(selectInputStrings, switchBetweenDiceCompanionButton.ShowCompanionID);
                return;
            }
            PopulateJoystickKeyboardGlyphPanel(selectInputStrings);
        }

        public void OnToggleShopRewardGlyphs(bool value)
        {
            OnFadeCanvasGroup(value);
        }

        /// <summary>
        /// Leaving inspect mode picks a set by priority. The pool state gives the hide set. An
        /// enabled switch button gives select-inspect with its label. A configured but inactive
        /// skip button gives the back set, unless go-back is disabled. The sealed-pool choosing
        /// state gives the hide set, and anything else gives select-inspect. Neither branch changes
        /// the fade or lastInputStrings.
        /// </summary>
        public void OnToggleInspectModeShopReward(bool value)
        {
            if(value)
            {
                PopulateJoystickKeyboardGlyphPanel(inspectCancelInputStrings);
            }
            else
            {
                if(GameStateManager.Instance.CurrentState == GameStateManager
                .Instance.ChooseDiceOnPoolState)
                {
                    PopulateJoystickKeyboardGlyphPanel(selectInspectHideInputStrings);
                    return;
                }

                if(enableSwitchBetweenDiceCompanionButton)
                {
                    if(switchBetweenDiceCompanionButton.ShowingCompanion)
                    {
                        PopulateJoystickKeyboardGlyphPanel(selectInspectInputStrings, switchBetweenDiceCompanionButton.ShowDiceID);
                        return;
                    }
                    PopulateJoystickKeyboardGlyphPanel(selectInspectInputStrings, switchBetweenDiceCompanionButton.ShowCompanionID);
                    return;
                }

                if(hasSkipButton && !skipButton.gameObject.activeSelf && !disableGoBack)
                {
                    PopulateJoystickKeyboardGlyphPanel(selectInspectBackInputStrings);
                }
                else
                {
                    if(GameStateManager.Instance.CurrentState == GameStateManager.Instance.
                    SealedPoolRunModifierChoosingDiceState)
                    {
                        PopulateJoystickKeyboardGlyphPanel(selectInspectHideInputStrings);
                    }
                    else
                    {
                        PopulateJoystickKeyboardGlyphPanel(selectInspectInputStrings);
                    }
                }
            }
        }

        public void OnToggleInspectDicePanelReward(bool value)
        {
            OnToggleInspectModeShopReward(value);
        }

        public void OnToggleInspectNonRewardDicePanel(bool value)
        {
            if(value)
            {
                PopulateJoystickKeyboardGlyphPanel(inspectCancelInputStrings);
            }
            else
            {
                PopulateJoystickKeyboardGlyphPanel(nonRewardDicePanelNonInspectInputString);
            }
        }

        /// <summary>
        /// In the forge variant, leaving inspect mode shows the back set when the skip button is
        /// configured and inactive, and the plain select set otherwise. It checks neither
        /// disableGoBack nor the game state.
        /// </summary>
        public void OnToggleInspectDicePanelForge(bool value)
        {
            if(value)
            {
                PopulateJoystickKeyboardGlyphPanel(forgeInspectInputStrings);
            }
            else
            {
                if(hasSkipButton && !skipButton.gameObject.activeSelf)
                {
                    PopulateJoystickKeyboardGlyphPanel(selectInspectBackInputStrings);
                }
                else
                {
                    PopulateJoystickKeyboardGlyphPanel(selectInputStrings);
                }
            }
        }

        public void OnMovedToNewZoomableInstanceCompanionPreview(ZoomableInstance zoomableInstance)
        {
            OnMovedToNewZoomableInstanceShopReward(zoomableInstance);
        }

        /// <summary>
        /// This re-reads ShowingCompanion and applies the same label choice as the selection
        /// handlers to the remembered set. It returns early if no set has been recorded yet.
        /// </summary>
        public void OnSwitchBetweenDiceCompanionButtonPressed()
        {
            if(lastInputStrings == null)
                return;

            if(switchBetweenDiceCompanionButton.ShowingCompanion)
            {
                PopulateJoystickKeyboardGlyphPanel(lastInputStrings, switchBetweenDiceCompanionButton.ShowDiceID);
                return;
            }
            PopulateJoystickKeyboardGlyphPanel(lastInputStrings, switchBetweenDiceCompanionButton.ShowCompanionID);
        }
    }
}
