/*
 * Drives gamepad navigation and button presses for the sentinel shop panel. Initialize fills the
 * inherited zoomableInstances list in a fixed order: new companion rewards, companion upgrade
 * rewards, leave button, sentinel switch button, fixed shop items, then the confirm button. The
 * index getters below compute slot numbers in that order from the two reward array lengths.
 * ShopNavigation routes axis input to a handler for the current slot, and each handler moves
 * currentIndex and may record previewCurrentIndex so a later Right press can return to the slot it
 * left. A confirm press simulates a reward click and jumps to the confirm button, invokes a switch
 * button, or defers to the base handling.
 */
using UnityEngine;
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine.UI;
using GalreNia;
using GalreNia.Common;
using DNA.Gameplay.Common;
using DNA.Gameplay;
using TMPro;
using Febucci.UI;
using Febucci.UI.Examples;

namespace Astrea
{
    public class SentinelShopJoystickInput : ShopJoystickInput
    {
        /// <summary>
        /// Asset that handles inspect mode and level stepping for companion rewards;
        /// DetailButtonInput forwards to it.
        /// </summary>
        [SerializeField] ShopRewardCompanionPreviewJoystickInput shopRewardCompanionPreviewJoystickInput;

        /// <summary>
        /// Set in Initialize by casting the passed panel; the members below read it, so they need
        /// Initialize to have run first.
        /// </summary>
        SentinelShopPanel sentinelShopPanel;

        /// <summary>
        /// True when the last CheckIfCompanionPressed found the highlighted instance among the
        /// companion rewards. ConfirmButtonInput records it while a reward is pressed and reads it
        /// on the next confirm-button press to decide whether to rebuild the list.
        /// </summary>
        bool companionPressed;

        bool showingSentinelUpgrade { get { return sentinelShopPanel.ShowingSentinelUpgrade; } }

        /// <summary>
        /// Slot numbers follow the order built in Initialize. With 2 new companions and 2 upgrades,
        /// new companions sit at 0..1 so newCompanionLastIndex is 1, and upgrades sit at 2..3 so
        /// companionUpgradeLastIndex is 3.
        /// </summary>
        int newCompanionLastIndex { get { return sentinelShopPanel.NewCompanionRewardInstances.Length - 1; } }
        int companionUpgradeLastIndex { get { return newCompanionLastIndex + sentinelShopPanel.CompanionUpgradeRewardInstances.Length; } }

        /// <summary>
        /// Compares game objects, not components, against both reward arrays. companionPressed
        /// stays false when the highlighted instance is in neither, for example the confirm button.
        /// </summary>
        void CheckIfCompanionPressed()
        {
            for (int a = 0; a < sentinelShopPanel.NewCompanionRewardInstances.Length; a++)
            {
                if (sentinelShopPanel.NewCompanionRewardInstances[a].gameObject == GetCurrentZoomableInstance().gameObject)
                {
                    companionPressed = true;
                    return;
                }
            }
            for (int a = 0; a < sentinelShopPanel.CompanionUpgradeRewardInstances.Length; a++)
            {
                if (sentinelShopPanel.CompanionUpgradeRewardInstances[a].gameObject == GetCurrentZoomableInstance().gameObject)
                {
                    companionPressed = true;
                    return;
                }
            }
            companionPressed = false;
        }
        /// <summary>
        /// Reward instances get simulated pointer enter or exit with null event data, so their own
        /// hover handling runs; any other instance uses the base highlight handling. A value of
        /// true means enter.
        /// </summary>
        public override void CurrentZoomableInstanceOnMouseOverExit(bool value)
        {
            if (GetCurrentZoomableInstance() is RewardZoomableInstance)
            {
                RewardZoomableInstance rewardZoomableInstance = GetCurrentZoomableInstance() as RewardZoomableInstance;
                if (value)
                {
                    rewardZoomableInstance.OnPointerEnter(null);
                }
                else
                {
                    rewardZoomableInstance.OnPointerExit(null);
                }
            }
            else
            {
                base.CurrentZoomableInstanceOnMouseOverExit(value);
            }
        }

        /// <summary>
        /// Evaluates to the same slot as GetSkipOrLeaveButtonIndex.
        /// </summary>
        int switchDiceCompanionButtonIndex { get { return companionUpgradeLastIndex + 1; } }
        /// <summary>
        /// With 2 new companions and 2 upgrades, the slots after the rewards are leave 4, sentinel
        /// switch 5, shuffle 6 and confirm 7. The shuffle and confirm slots line up with Initialize
        /// when FixedShopItems holds one entry.
        /// </summary>
        protected override int GetSkipOrLeaveButtonIndex()
        {
            return companionUpgradeLastIndex + 1;
        }
        int switchBetweenSentinelUpgradeAndNewSentinelButtonIndex { get { return companionUpgradeLastIndex + 2; } }
        protected override int GetShuffleButtonIndex()
        {
            return companionUpgradeLastIndex + 3;
        }
        protected override int GetConfirmButtonIndex()
        {
            return companionUpgradeLastIndex + 4;
        }
        /// <summary>
        /// Takes a slot number, which for new companions equals the array index.
        /// </summary>
        public bool IsNewCompanionActive(int index)
        {
            return (sentinelShopPanel.NewCompanionRewardInstances[index].ShopItemInstance.IsShopItemInstanceActive);
        }
        /// <summary>
        /// Takes a slot number and subtracts the new-companion count to reach the upgrade array.
        /// With 2 new companions, slot 3 reads CompanionUpgradeRewardInstances[1].
        /// </summary>
        public bool IsCompanionUpgradeActive(int index)
        {
            int companionUpgradeRewardInstanceIndex = index - sentinelShopPanel.NewCompanionRewardInstances.Length;
            return (sentinelShopPanel.CompanionUpgradeRewardInstances[companionUpgradeRewardInstanceIndex].SentinelUpgradeShopItemInstance.IsShopItemInstanceActive);
        }
        /// <summary>
        /// shopPanel must be a SentinelShopPanel; otherwise the as cast yields null and the first
        /// loop throws. base.Initialize clears the list first, so a repeat call from
        /// EnableShopJoystickInput rebuilds the list instead of appending to it.
        /// </summary>
        public override void Initialize(ShopPanel shopPanel)
        {
            base.Initialize(shopPanel);

            sentinelShopPanel = shopPanel as SentinelShopPanel;

            for (int a = 0; a < sentinelShopPanel.NewCompanionRewardInstances.Length; a++)
            {
                zoomableInstances.Add(sentinelShopPanel.NewCompanionRewardInstances[a].GetComponent<ZoomableInstance>());
            }
            for (int a = 0; a < sentinelShopPanel.CompanionUpgradeRewardInstances.Length; a++)
            {
                zoomableInstances.Add(sentinelShopPanel.CompanionUpgradeRewardInstances[a].GetComponent<ZoomableInstance>());
            }
            skipButtonJoystickKeyboardGlyph = null;
            // The glyph is looked up again from the leave button's children on each Initialize.
            skipButtonJoystickKeyboardGlyph = shopPanel.LeaveButtonZoomableInstance.GetComponentInChildren<SkipButtonJoystickKeyboardGlyph>();
            // The order of these Add calls defines the slot numbers used by the index getters, so
            // reordering them shifts every slot.
            zoomableInstances.Add(shopPanel.LeaveButtonZoomableInstance);
            zoomableInstances.Add(sentinelShopPanel.SwitchBetweenSentinelUpgradeAndNewSentinelButton.GetComponent<ZoomableInstance>());
            for (int a = 0; a < shopPanel.FixedShopItems.Length; a++)
            {
                FixedShopItem fixedShopItem = shopPanel.FixedShopItems[a];
                zoomableInstances.Add(fixedShopItem.shopItemInstance.GetComponent<ZoomableInstance>());
            }
            zoomableInstances.Add(shopPanel.ConfirmButtonZoomableInstance);
            // A value of -1 means no slot is stored to return to.
            previewCurrentIndex = -1;
            // The highlight starts on the first active reward of the tab being shown and falls
            // back to the sentinel switch button.
            currentIndex = GetFirstActiveCompanionInstance();
            DefaultInitialize(true);
        }

        /// <summary>
        /// When showingSentinelUpgrade is true, scans the new-companion array and returns its array
        /// index. Otherwise it scans the upgrade array and returns the slot number, which is the
        /// array index plus the new-companion count. If no reward is active, returns the sentinel
        /// switch button's slot.
        /// </summary>
        int GetFirstActiveCompanionInstance()
        {
            if (showingSentinelUpgrade)
            {
                CompanionRewardInstance[] companionRewardInstances = sentinelShopPanel.NewCompanionRewardInstances;
                for (int a = 0; a < companionRewardInstances.Length; a++)
                {
                    if (IsNewCompanionActive(a))
                    {
                        return a;
                    }
                }
            }
            else
            {
                CompanionRewardInstance[] companionRewardInstances = sentinelShopPanel.CompanionUpgradeRewardInstances;
                for (int a = 0; a < companionRewardInstances.Length; a++)
                {
                    int index = a + sentinelShopPanel.NewCompanionRewardInstances.Length;
                    if (IsCompanionUpgradeActive(index))
                    {
                        return index;
                    }
                }
            }
            return switchBetweenSentinelUpgradeAndNewSentinelButtonIndex;
        }
        /// <summary>
        /// The play button presses the dice/companion switch button wherever the highlight is.
        /// </summary>
        protected override void PlayButtonInput()
        {
            sentinelShopPanel.SwitchBetweenDiceCompanionButton.PressButton();
        }
        /// <summary>
        /// Passes whether the companion view is shown, so the preview asset enables the matching
        /// input; its return value is passed back unchanged.
        /// </summary>
        protected override bool DetailButtonInput()
        {
            return shopRewardCompanionPreviewJoystickInput.DetailButtonInput(GetCurrentZoomableInstance(), sentinelShopPanel.SwitchBetweenDiceCompanionButton.ShowingCompanion);
        }
        protected override void ConfirmButtonInput()
        {
            // Reward slots carry a RewardButton, and the press is simulated with
            // OnPointerDown(null).
            RewardButton rewardButton = GetCurrentZoomableInstance().GetComponent<RewardButton>();
            if (rewardButton != null)
            {
                rewardButton.OnPointerDown(null);
                // The highlight jumps only when the press made the confirm button active.
                // companionPressed is recorded while the reward is still current, and the reward
                // slot is kept in previewCurrentIndex for a later Right press. Hover then leaves
                // the reward and enters the confirm button with delayed highlight on.
                if (IsConfirmButtonActive())
                {
                    CheckIfCompanionPressed();
                    previewCurrentIndex = currentIndex;
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    currentIndex = GetConfirmButtonIndex();
                    GetCurrentZoomableInstance().SetEnableDelayHighlight(true);
                    CurrentZoomableInstanceOnMouseOverExit(true);
                }
                return;
            }
            
            // Either switch button is activated through its Button.onClick listeners instead of a
            // pointer event.
            if (GetCurrentZoomableInstance().gameObject == sentinelShopPanel.SwitchBetweenDiceCompanionButton.gameObject ||
                GetCurrentZoomableInstance().gameObject == sentinelShopPanel.SwitchBetweenSentinelUpgradeAndNewSentinelButton.gameObject)
            {
                GetCurrentZoomableInstance().GetComponent<Button>().onClick.Invoke();
                CheckIfCompanionPressed();
            }
            else
            {
                // Otherwise the base handling runs. If that press was on the confirm button and
                // the last reward pressed was not a companion, EnableShopJoystickInput rebuilds
                // the list. CheckIfCompanionPressed then runs against the now-current instance,
                // which clears the flag unless that instance is a companion reward.
                NonRewardButtonsConfirmButtonPressed(false);
                if (WasConfirmButtonPressed() && !companionPressed)
                {
                    EnableShopJoystickInput();
                }
                CheckIfCompanionPressed();
            }
        }
        /// <summary>
        /// Returns true only when Up handed focus to the upper HUD; other moves change currentIndex
        /// and return false.
        /// </summary>
        protected override bool AxisInput()
        {
            if (ShopNavigation()) { return true; };
            return false;
        }
        /// <summary>
        /// Slots 0 and 2 are treated as the left column and 1 and 3 as the right column, which
        /// matches two new companions followed by two upgrades. The leave button and any slot not
        /// listed here get no axis handling.
        /// </summary>
        bool ShopNavigation()
        {
            if (currentIndex == 0 || currentIndex == 2)
            {
                if (LeftCompanionInput())
                {
                    return true;
                }
            }
            else if (currentIndex == 1 || currentIndex == 3)
            {
                if (RightNewCompanionInput())
                {
                    return true;
                }
            }
            else if (currentIndex == switchBetweenSentinelUpgradeAndNewSentinelButtonIndex)
            {
                if (SwitchBetweenSentinelUpgradeAndNewSentinelButtonInput())
                {
                    return true;
                }
            }
            else if (currentIndex == GetShuffleButtonIndex())
            {
                if (ShuffleInput())
                {
                    return true;
                }
            }
            else if (currentIndex == GetConfirmButtonIndex())
            {
                if (ConfirmInput())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Right moves to the companion on the right of the same row when it is active: 1 for new
        /// companions, 3 for upgrades. Otherwise it goes to the confirm button if active, else back
        /// to previewCurrentIndex (a stored shuffle slot only while shuffle is active), else to the
        /// sentinel switch button.
        /// </summary>
        bool LeftCompanionInput()
        {
            if(inputManager.GetVerticalAxisUp())
            {
                inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                return true;
            }
            bool HorizontalAxisRight = inputManager.GetHorizontalAxisRight();
            if (HorizontalAxisRight)
            {
                bool goToConfirmButtonIfActive = true;
                // showingSentinelUpgrade true selects the new-companion row; false selects the
                // upgrade row.
                if(!showingSentinelUpgrade)
                {
                    if (IsCompanionUpgradeActive(3))
                    {
                        currentIndex = 3;
                        goToConfirmButtonIfActive = false;
                    }
                }
                else
                {
                    if (IsNewCompanionActive(1))
                    {
                        currentIndex = 1;
                        goToConfirmButtonIfActive = false;
                    }
                }
                if (goToConfirmButtonIfActive)
                {
                    if (IsConfirmButtonActive())
                    {
                        GoToConfirmButton();
                    }
                    else if (previewCurrentIndex != -1)
                    {
                        if (previewCurrentIndex == GetShuffleButtonIndex())
                        {
                            if (IsShuffleButtonActive())
                            {
                                currentIndex = previewCurrentIndex;
                            }
                        }
                        else
                        {
                            currentIndex = previewCurrentIndex;
                        }
                        // The stored slot is cleared even when the shuffle button was inactive and
                        // the highlight stayed where it was.
                        previewCurrentIndex = -1;
                    }
                    else
                    {
                        currentIndex = switchBetweenSentinelUpgradeAndNewSentinelButtonIndex;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Left goes to the left companion of the row when it is active and keeps
        /// previewCurrentIndex, so a later Right can return. If that companion is inactive, the
        /// highlight is set to the row's right slot and the stored slot is cleared. Right follows
        /// the same fallback chain as LeftCompanionInput.
        /// </summary>
        bool RightNewCompanionInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                return true;
            }
            bool HorizontalAxisLeft = inputManager.GetHorizontalAxisLeft();
            if (HorizontalAxisLeft)
            {
                bool resetPreviewIndex = true;
                if(!showingSentinelUpgrade)
                {
                    if (IsCompanionUpgradeActive(2))
                    {
                        currentIndex = 2;
                        resetPreviewIndex = false;
                    }
                    else
                    {
                        currentIndex = 3;
                    }
                }
                else
                {
                    if (IsNewCompanionActive(0))
                    {
                        currentIndex = 0;
                        resetPreviewIndex = false;
                    }
                    else
                    {
                        currentIndex = 1;
                    }
                }
                if (resetPreviewIndex)
                {
                    previewCurrentIndex = -1;
                }
            }
            else
            {
                bool HorizontalAxisRight = inputManager.GetHorizontalAxisRight();
                if (HorizontalAxisRight)
                {
                    if (IsConfirmButtonActive())
                    {
                        GoToConfirmButton();
                    }
                    else if (previewCurrentIndex != -1)
                    {
                        if (previewCurrentIndex == GetShuffleButtonIndex())
                        {
                            if (IsShuffleButtonActive())
                            {
                                currentIndex = previewCurrentIndex;
                            }
                        }
                        else
                        {
                            currentIndex = previewCurrentIndex;
                        }
                        previewCurrentIndex = -1;
                    }
                    else
                    {
                        currentIndex = switchBetweenSentinelUpgradeAndNewSentinelButtonIndex;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Up here goes to the upper HUD's right side, unlike on the companion slots. Down tries
        /// shuffle, then confirm, and stays on this button if neither is active.
        /// </summary>
        bool SwitchBetweenSentinelUpgradeAndNewSentinelButtonInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                return true;
            }
            if (inputManager.GetHorizontalAxisLeft())
            {
                SwitchBetweenNewSentinelAndSentinelUpgradeShuffleAndConfirmLeftInput(switchBetweenSentinelUpgradeAndNewSentinelButtonIndex);
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                if (IsShuffleButtonActive())
                {
                    currentIndex = GetShuffleButtonIndex();
                }
                else if (IsConfirmButtonActive())
                {
                    GoToConfirmButton();
                }
                else
                {
                    currentIndex = switchBetweenSentinelUpgradeAndNewSentinelButtonIndex;
                }
            }
            return false;
        }
        /// <summary>
        /// Shared Left handling for the right-hand buttons. It tries the right companion of the
        /// shown row first (3 or 1), then the left one (2 or 0), and otherwise lands on the
        /// sentinel switch button. index is stored as previewCurrentIndex in every case, so Right
        /// from a companion can return to the button it came from; -1 stores nothing.
        /// </summary>
        void SwitchBetweenNewSentinelAndSentinelUpgradeShuffleAndConfirmLeftInput(int index)
        {
            bool goToSwitchBetweenSentinelUpgradeAndNewSentinelButtonIfNoElementActive = true;
            if (!showingSentinelUpgrade)
            {
                if (IsCompanionUpgradeActive(3))
                {
                    currentIndex = 3;
                    goToSwitchBetweenSentinelUpgradeAndNewSentinelButtonIfNoElementActive = false;
                }
                else if (IsCompanionUpgradeActive(2))
                {
                    currentIndex = 2;
                    goToSwitchBetweenSentinelUpgradeAndNewSentinelButtonIfNoElementActive = false;
                }
                previewCurrentIndex = index;
            }
            else
            {
                if (IsNewCompanionActive(1))
                {
                    currentIndex = 1;
                    goToSwitchBetweenSentinelUpgradeAndNewSentinelButtonIfNoElementActive = false;
                }
                else if (IsNewCompanionActive(0))
                {
                    currentIndex = 0;
                    goToSwitchBetweenSentinelUpgradeAndNewSentinelButtonIfNoElementActive = false;
                }
                previewCurrentIndex = index;
            }
            if (goToSwitchBetweenSentinelUpgradeAndNewSentinelButtonIfNoElementActive)
            {
                currentIndex = switchBetweenSentinelUpgradeAndNewSentinelButtonIndex;
            }
        }


        /// <summary>
        /// Left passes the shuffle slot, so Right from a companion can come back here. Down is
        /// ignored while the confirm button is inactive.
        /// </summary>
        bool ShuffleInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                currentIndex = switchBetweenSentinelUpgradeAndNewSentinelButtonIndex;
            }
            else if(inputManager.GetHorizontalAxisLeft())
            {
                SwitchBetweenNewSentinelAndSentinelUpgradeShuffleAndConfirmLeftInput(GetShuffleButtonIndex());
            }
            else if (inputManager.GetVerticalAxisDown() && IsConfirmButtonActive())
            {
                previewCurrentIndex = GetShuffleButtonIndex();
                GoToConfirmButton();
            }
            return false;
        }

        /// <summary>
        /// Up prefers the shuffle button and falls back to the sentinel switch button. Left passes
        /// -1, so a later Right from a companion goes to the confirm button only while it stays
        /// active, and otherwise to the sentinel switch button.
        /// </summary>
        bool ConfirmInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                if (IsShuffleButtonActive())
                {
                    currentIndex = GetShuffleButtonIndex();
                }
                else
                {
                    currentIndex = switchBetweenSentinelUpgradeAndNewSentinelButtonIndex;
                }
            }
            else if(inputManager.GetHorizontalAxisLeft())
            {
                SwitchBetweenNewSentinelAndSentinelUpgradeShuffleAndConfirmLeftInput(-1);
            }
            return false;
        }

        /// <summary>
        /// The confirm button is reached here with delayed highlight off, unlike the jump after a
        /// reward press, which turns it on.
        /// </summary>
        void GoToConfirmButton()
        {
            currentIndex = GetConfirmButtonIndex();
            GetCurrentZoomableInstance().SetEnableDelayHighlight(false);
        }
    }
}
