/*
 * Shows the player's current companions as cards in one of several modes (plain preview, change,
 * duplicate, add starting effect, max upgrade, step upgrade) and sets up buttons, keyboard or
 * joystick glyphs, card interactivity and joystick input to suit that mode. Each public On… entry
 * point picks a mode and calls Initialize, which redoes the whole layout, so it can be called
 * again while the panel is already open. Confirming in UPGRADE mode counts down
 * companionUpgradeAmount and re-initializes until it reaches zero, then raises the hide event.
 * OnHideCompanionPreviewPanel fades the panel out and clears the input close action that
 * OnInitializeCompanionPreviewPanel registers.
 */
using Astrea;
using DG.Tweening;
using DG.Tweening.Core;
using GalreNia.Events;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Astrea
{
    public class CompanionPreviewPanel : MonoBehaviour
    {
        /// <summary>
        /// Searched by GetTitleID in array order, so when two entries share a preview type the
        /// first one supplies the title.
        /// </summary>
        [SerializeField] CompanionPreviewTypeTitle[] companionPreviewTypeTitles = default;
        [SerializeField] CurrentCompanions currentCompanions = default;
        [SerializeField] VoidEvent OnCompanionChangeChosen = default;

        [Header("Components")]
        [SerializeField] CompanionRewardInstance[] companionRewardInstances = default;
        [SerializeField] Canvas canvas = default;
        [SerializeField] GameObject companionPreviewPanel = default;
        [SerializeField] GameObject backButton = default;
        [SerializeField] GameObject companionPreviewJoystickKeyboardGlyphPanel = default;
        [SerializeField] GameObject companionPreviewChooseSentinelJoystickKeyboardGlyphPanel = default;
        [SerializeField] GameObject companionPreviewChooseSentinelWithoutBackJoystickKeyboardGlyphPanel = default;
        [SerializeField] GameObject confirmButton = default;
        [SerializeField] SwitchBetweenDiceCompanionButton switchBetweenDiceCompanionButton = default;
        [SerializeField] TextMeshProUGUI titleText = default;
        [SerializeField] FadeCanvasGroup fadeCanvasGroup = default;

        [Header("Events")]
        [SerializeField] VoidEvent OnHideCompanionPreviewPanelEvent = default;

        public CompanionRewardInstance[] CompanionRewardInstances { get { return companionRewardInstances; } }
        public GameObject BackButton { get { return backButton; } }
        public GameObject ConfirmButton { get { return confirmButton; } }
        public SwitchBetweenDiceCompanionButton SwitchBetweenDiceCompanionButton { get { return switchBetweenDiceCompanionButton; } }
        /// <summary>
        /// Upgrade steps still to run. It is set only by OnChooseCompanionUpgrade, shown as each
        /// card's preview level in UPGRADE mode, and lowered by one on each confirm.
        /// </summary>
        int companionUpgradeAmount;
        /// <summary>
        /// True from Initialize until a close starts; OnEscapePress ignores escape while it is
        /// false.
        /// </summary>
        bool isOpened;

        /// <summary>
        /// Rebuilds every card, button and glyph for the given mode and keeps nothing from the
        /// previous mode except the back button state when a joystick is in use.
        /// </summary>
        public void Initialize(CompanionPreviewType companionPreviewType)
        {
            isOpened = true;

            titleText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(GetTitleID(companionPreviewType)));
            switchBetweenDiceCompanionButton.SetToShowDice();

            // With a joystick, one glyph panel is shown in place of the back button: PREVIEW gets
            // the plain one, CHANGESENTINEL and DUPLICATESENTINEL get the one with back, and all
            // other modes get the one without back. The back button is not touched here, so it
            // keeps its previous state.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                companionPreviewJoystickKeyboardGlyphPanel.SetActive(companionPreviewType == CompanionPreviewType.PREVIEW);
                companionPreviewChooseSentinelJoystickKeyboardGlyphPanel.SetActive(companionPreviewType == CompanionPreviewType.CHANGESENTINEL 
                    || companionPreviewType == CompanionPreviewType.DUPLICATESENTINEL);
                companionPreviewChooseSentinelWithoutBackJoystickKeyboardGlyphPanel.SetActive(companionPreviewType != CompanionPreviewType.PREVIEW 
                    && companionPreviewType != CompanionPreviewType.CHANGESENTINEL
                    && companionPreviewType != CompanionPreviewType.DUPLICATESENTINEL);
            }
            else
            {
                // Without a joystick, only the three modes that let the player leave without
                // choosing show a back button.
                backButton.SetActive(companionPreviewType == CompanionPreviewType.PREVIEW
                    || companionPreviewType == CompanionPreviewType.CHANGESENTINEL
                    || companionPreviewType == CompanionPreviewType.DUPLICATESENTINEL);
            }

            // Every mode except PREVIEW makes a choice, so it needs a confirm button. The button
            // is made non-interactable on every call, including each re-initialization between
            // upgrade steps.
            confirmButton.SetActive(companionPreviewType != CompanionPreviewType.PREVIEW);

            if (companionPreviewType != CompanionPreviewType.PREVIEW)
            {
                confirmButton.GetComponent<Button>().interactable = false;
            }

            ToggleCompanionPreviewCanvas(true);

            // Sets the level each card previews before the cards are initialized. MAXUPGRADE uses
            // each card's max level and UPGRADE uses the remaining upgrade count. Other modes
            // leave the value as it was.
            for (int i = 0; i < companionRewardInstances.Length; i++)
            {
                if (companionPreviewType == CompanionPreviewType.MAXUPGRADE)
                {
                    companionRewardInstances[i].CompanionUpgradedPreviewLevel = companionRewardInstances[i].GetMaxLevel();
                }
                else if (companionPreviewType == CompanionPreviewType.UPGRADE)
                {
                    companionRewardInstances[i].CompanionUpgradedPreviewLevel = companionUpgradeAmount;
                }
            }

            List<RuntimeCompanion> runtimeCompanions = currentCompanions.RuntimeCompanions;

            // Cards are matched to companions by index, and any card past the end of the companion
            // list is hidden and made non-interactive. For example, 5 cards and 3 companions leave
            // cards 3 and 4 disabled.
            for (int i = 0; i < companionRewardInstances.Length; i++)
            {
                if (i < runtimeCompanions.Count)
                {
                    companionRewardInstances[i].InitializeCompanionReward(runtimeCompanions[i], false, false, CompendiumItemState.Discovered, companionPreviewType);

                    // The card stays usable unless the mode is UPGRADE and the companion is
                    // already at level 5 or higher. For example, UPGRADE at level 5 makes both
                    // operands false, so the else branch disables the card; MAXUPGRADE at level 5
                    // passes through the second operand.
                    if ((companionPreviewType == CompanionPreviewType.UPGRADE && companionRewardInstances[i].CurrentLevel >= 5) == false
                        || companionPreviewType != CompanionPreviewType.UPGRADE)
                    {
                        companionRewardInstances[i].ToggleCompanionObjectsToHide(true);
                        companionRewardInstances[i].GetComponent<CompanionPreviewRewardButton>().Initialize(companionPreviewType);
                        companionRewardInstances[i].ToggleDiceAndCompanion(false, CompendiumItemState.Discovered);
                        companionRewardInstances[i].GetComponent<RewardZoomableInstance>().DisableZoom = false;
                        companionRewardInstances[i].GetComponent<Image>().raycastTarget = true;
                    }
                    else
                    {
                        companionRewardInstances[i].ToggleCompanionObjectsToHide(false);
                        companionRewardInstances[i].DisableToggleDiceAndCompanion = true;
                        companionRewardInstances[i].GetComponent<RewardZoomableInstance>().DisableZoom = true;
                        companionRewardInstances[i].GetComponent<Image>().raycastTarget = false;
                    }
                }
                else
                {
                    companionRewardInstances[i].ToggleCompanionObjectsToHide(false);

                    companionRewardInstances[i].DisableToggleDiceAndCompanion = true;
                    companionRewardInstances[i].GetComponent<RewardZoomableInstance>().DisableZoom = true;
                    companionRewardInstances[i].GetComponent<Image>().raycastTarget = false;
                }
            }

            // The second flag is true only in PREVIEW. The third matches the glyph rule above: it
            // is true for modes that have no way back.
            ReferenceSingleton<InputManager>.Instance.InitializeAllDicePanelJoystickInput(this, 
                companionPreviewType == CompanionPreviewType.PREVIEW, 
                companionPreviewType != CompanionPreviewType.PREVIEW 
                    && companionPreviewType != CompanionPreviewType.CHANGESENTINEL 
                    && companionPreviewType != CompanionPreviewType.DUPLICATESENTINEL);
        }

        /// <summary>
        /// When opening, the panel is activated before the fade-in so the fade can be seen. When
        /// closing, each card's 3D dice are stored first, and the panel is deactivated only in the
        /// fade-out callback.
        /// </summary>
        void ToggleCompanionPreviewCanvas(bool toggle)
        {
            if (toggle)
            {
                companionPreviewPanel.SetActive(toggle);
                fadeCanvasGroup.Fade(toggle);
            }
            else
            {
                for (int i = 0; i < companionRewardInstances.Length; i++)
                {
                    companionRewardInstances[i].StoreDice3DSpawned();
                }

                fadeCanvasGroup.Fade(toggle, () =>
                {
                    companionPreviewPanel.SetActive(toggle);
                });

                // This is cleared at once rather than after the fade, so escape presses during the
                // fade-out are ignored.
                isOpened = false;
            }
        }

        /// <summary>
        /// Returns an empty string when no entry matches, and that empty string is still passed to
        /// the localization lookup.
        /// </summary>
        string GetTitleID(CompanionPreviewType companionPreviewType)
        {
            for(int i = 0; i < companionPreviewTypeTitles.Length; i++)
            {
                if(companionPreviewTypeTitles[i].companionPreviewType == companionPreviewType)
                {
                    return companionPreviewTypeTitles[i].titleID;
                }
            }

            return "";
        }

        public void OnInitializeCompanionPreviewPanel()
        {
            Initialize(CompanionPreviewType.PREVIEW);
            // Only the plain preview entry point registers this close action;
            // OnHideCompanionPreviewPanel clears it again.
            ReferenceSingleton<InputManager>.Instance.OpenedUICloseItAction = () => ShortcutButtonPressedClosePanel();
        }

        void ShortcutButtonPressedClosePanel()
        {
            OnEscapePress();
        }

        public void OnChangeCompanion()
        {
            Initialize(CompanionPreviewType.CHANGESENTINEL);
        }

        public void OnChooseCompanionToDuplicate()
        {
            Initialize(CompanionPreviewType.DUPLICATESENTINEL);
        }

        public void OnChooseCompanionToAddStartingEffect(StartingEffect startingEffect)
        {
            Initialize(CompanionPreviewType.ADDSTARTINGEFFECT);
        }

        public void OnChooseCompanionToMaxUpgrade()
        {
            Initialize(CompanionPreviewType.MAXUPGRADE);
        }

        /// <summary>
        /// Stores the number of upgrades before Initialize, because UPGRADE mode reads it as the
        /// preview level.
        /// </summary>
        public void OnChooseCompanionUpgrade(int companionUpgradeAmount)
        {
            this.companionUpgradeAmount = companionUpgradeAmount;
            Initialize(CompanionPreviewType.UPGRADE);
        }

        /// <summary>
        /// Each confirm uses up one upgrade step. For example, starting from 3: the first confirm
        /// leaves 2 and re-initializes, the next leaves 1 and re-initializes, and the third reaches
        /// 0 and raises the hide event. When the count is already 0, the panel is hidden straight
        /// away.
        /// </summary>
        public void OnConfirmCompanionPreviewButtonPressed()
        {
            if (companionUpgradeAmount > 0)
            {
                companionUpgradeAmount -= 1;

                if (companionUpgradeAmount == 0)
                {
                    OnHideCompanionPreviewPanelEvent.Raise();
                }
                else
                {
                    Initialize(CompanionPreviewType.UPGRADE);
                }
            }
            else
            {
                OnHideCompanionPreviewPanelEvent.Raise();
            }
        }

        public void OnHideCompanionPreviewPanel()
        {
            ToggleCompanionPreviewCanvas(false);
            ReferenceSingleton<InputManager>.Instance.OpenedUICloseItAction = null;
        }

        /// <summary>
        /// Escape works only while the back button is active and the panel is open. It clicks that
        /// button, so it runs the same listeners as a real click.
        /// </summary>
        public void OnEscapePress()
        {
            if (backButton.activeSelf == false)
            {
                return;
            }
            if (isOpened == false)
            {
                return;
            }

            backButton.GetComponent<Button>().onClick.Invoke();
        }
    }
}
