/*
 * Handles joystick navigation on a dice reward panel, built on RewardJoystickInput. Initialize
 * fills the shared zoomableInstances list in a fixed order: reward dice, optional shuffle button,
 * confirm button, then skip button. Every hard-coded index in the navigation and skip methods
 * depends on that order. Axis moves go through a three-dice or a two-dice map. Confirming on a die
 * presses it and moves focus to the confirm button, remembering the die in previewCurrentIndex;
 * detail presses go to a serialized ShopRewardDicePreviewJoystickInput.
 */
using UnityEngine;

namespace Astrea
{
    public class DiceRewardJoystickInput : RewardJoystickInput
    {
        /// <summary>
        /// Handles detail presses for the focused reward; its result decides whether focus moves
        /// on.
        /// </summary>
        [SerializeField]
        ShopRewardDicePreviewJoystickInput shopRewardDicePreviewJoystickInput;

        DiceRewardPanel diceRewardPanel;

        /// <summary>
        /// True only when exactly three rewards are listed; any other count uses the two-dice map
        /// and the two-dice index table.
        /// </summary>
        bool threeDiceReward;

        protected override bool IsShuffleButtonActive()
        {
            return diceRewardPanel.IsShuffleButtonActive();
        }

        /// <summary>
        /// Example order with three dice and shuffle: 0 to 2 are dice, 3 shuffle, 4 confirm, 5
        /// skip. With two dice and no shuffle: 0 and 1 are dice, 2 confirm, 3 skip. The list is
        /// cleared first so a reused component does not keep an earlier panel's entries.
        /// </summary>
        public void Initialize(DiceRewardPanel diceRewardPanel)
        {
            this.diceRewardPanel = diceRewardPanel;

            zoomableInstances.Clear();

            // Epic rewards and the epic skip button replace the normal ones entirely; both
            // branches produce the same index layout.
            if (diceRewardPanel.EpicDiceReward)
            {
                threeDiceReward = diceRewardPanel.EpicDiceRewards.Length == 3;

                for (int i = 0; i < diceRewardPanel.EpicDiceRewards.Length; i++)
                {
                    DiceRewardInstance epicDiceRewardInstance = diceRewardPanel.EpicDiceRewards[i];

                    zoomableInstances.Add(epicDiceRewardInstance.GetComponent<ZoomableInstance>());
                }
            }
            else
            {
                threeDiceReward = diceRewardPanel.DiceRewards.Length == 3;

                for (int i = 0; i < diceRewardPanel.DiceRewards.Length; i++)
                {
                    DiceRewardInstance diceRewardInstance = diceRewardPanel.DiceRewards[i];

                    zoomableInstances.Add(diceRewardInstance.GetComponent<ZoomableInstance>());
                }
            }

            if (IsShuffleButtonActive())
            {
                zoomableInstances.Add(diceRewardPanel.ShuffleButton.GetComponent<ZoomableInstance>());
            }

            zoomableInstances.Add(diceRewardPanel.ConfirmButtonZoomableInstance);

            // Reset before the lookup so a glyph from an earlier panel is not kept if this panel's
            // skip button has none.
            skipButtonJoystickKeyboardGlyph = null;

            if (diceRewardPanel.EpicDiceReward)
            {
                skipButtonJoystickKeyboardGlyph = diceRewardPanel.EpicDiceSkipButtonZoomableInstance.GetComponentInChildren<SkipButtonJoystickKeyboardGlyph>();

                zoomableInstances.Add(diceRewardPanel.EpicDiceSkipButtonZoomableInstance);
            }
            else
            {
                skipButtonJoystickKeyboardGlyph = diceRewardPanel.SkipButtonZoomableInstance.GetComponentInChildren<SkipButtonJoystickKeyboardGlyph>();

                zoomableInstances.Add(diceRewardPanel.SkipButtonZoomableInstance);
            }

            // Focus starts on the first reward die.
            currentIndex = 0;

            DefaultInitialize(true);
        }

        /// <summary>
        /// Reward dice are highlighted through their pointer enter and exit handlers, called with
        /// null event data; other entries use the base behaviour.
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
        /// Follows the list order built in Initialize, where skip is always last. Two dice give 3,
        /// or 4 with shuffle; three dice give 4, or 5 with shuffle.
        /// </summary>
        protected override int GetSkipOrLeaveButtonIndex()
        {
            if (threeDiceReward == false)
            {
                if (IsShuffleButtonActive() == false)
                {
                    return 3;
                }
                else
                {
                    return 4;
                }
            }
            else
            {
                if (IsShuffleButtonActive() == false)
                {
                    return 4;
                }
                else
                {
                    return 5;
                }
            }
        }

        /// <summary>
        /// If the delegate reports true and a confirm, cancel, inspect or play button was released
        /// this frame, the input manager moves to the next zoomable instance. The delegate's result
        /// is returned unchanged.
        /// </summary>
        protected override bool DetailButtonInput()
        {
            bool moveToNext = shopRewardDicePreviewJoystickInput.DetailButtonInput(GetCurrentZoomableInstance());

            if (moveToNext)
            {
                if (inputManager.GetConfirmCanceInspectOrPlayButtonUp())
                {
                    inputManager.MoveToNextZoomableInstance(GetCurrentZoomableInstance());
                }
            }

            return moveToNext;
        }

        protected override void ConfirmButtonInput()
        {
            if (GetCurrentZoomableInstance() is RewardZoomableInstance)
            {
                // Selecting a die simulates a press on its DieRewardButton. Its index is saved so
                // that moving up from the confirm button can return to it.
                GetCurrentZoomableInstance().GetComponent<DieRewardButton>().OnPointerDown(null);

                previewCurrentIndex = currentIndex;

                CurrentZoomableInstanceOnMouseOverExit(false);

                // With three dice, index 4 with shuffle and index 3 without are the confirm
                // button; with two dice, index 3 with shuffle and index 2 without.
                currentIndex = (threeDiceReward ? 3 : 2) + (IsShuffleButtonActive() ? 1 : 0);

                CurrentZoomableInstanceOnMouseOverExit(true);

                OnMovedToNewZoomableInstanceShopReward.Raise(GetCurrentZoomableInstance());
            }
            else
            {
                // Shuffle, confirm and skip go through the base handler.
                NonRewardButtonsConfirmButtonPressed(false);
            }
        }

        /// <summary>
        /// Returns true only when focus left the panel for the upper HUD; moves within the panel
        /// return false.
        /// </summary>
        protected override bool AxisInput()
        {
            if (threeDiceReward)
            {
                if (ThreeRewardInput())
                {
                    return true;
                }
            }
            else
            {
                if (TwoDiceRewardInput())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Up from die 0 tries the left side of the upper HUD first, while up from dice 1 and 2
        /// goes to the right side. Down from a die records it in previewCurrentIndex. From dice 0
        /// and 1, down lands on index 3; from die 2 it lands on the confirm button (4 with shuffle,
        /// 3 without).
        /// </summary>
        bool ThreeRewardInput()
        {
            if (currentIndex == 0)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();

                    return true;
                }
                else if (inputManager.GetHorizontalAxisRight())
                {
                    currentIndex = 1;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    previewCurrentIndex = 0;

                    currentIndex = 3;
                }
            }
            else if (currentIndex == 1)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();

                    return true;
                }
                else if (inputManager.GetHorizontalAxisLeft())
                {
                    currentIndex = 0;
                }
                else if (inputManager.GetHorizontalAxisRight())
                {
                    currentIndex = 2;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    previewCurrentIndex = 1;

                    currentIndex = 3;
                }
            }
            else if (currentIndex == 2)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();

                    return true;
                }
                else if (inputManager.GetHorizontalAxisLeft())
                {
                    currentIndex = 1;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    previewCurrentIndex = 2;

                    currentIndex = IsShuffleButtonActive() ? 4 : 3;
                }
            }
            else if (currentIndex == 3)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    // With shuffle active, up from index 3 returns only to a remembered die 0 or
                    // 1; any other remembered index goes to die 0. Example: die 2 down goes to 4,
                    // left to 3, then up to die 0, because previewCurrentIndex is 2.
                    if (IsShuffleButtonActive())
                    {
                        if (previewCurrentIndex == 0 || previewCurrentIndex == 1)
                        {
                            currentIndex = previewCurrentIndex;
                        }
                        else
                        {
                            currentIndex = 0;
                        }
                    }
                    else
                    {
                        currentIndex = previewCurrentIndex;
                    }
                }
                else if (inputManager.GetHorizontalAxisRight() && IsShuffleButtonActive())
                {
                    currentIndex = 4;
                }
            }
            else if (currentIndex == 4)
            {
                // Both branches behave the same: up goes to die 2 and left to index 3.
                if (IsShuffleButtonActive())
                {
                    if (inputManager.GetVerticalAxisUp())
                    {
                        currentIndex = 2;
                    }
                    else if (inputManager.GetHorizontalAxisLeft())
                    {
                        currentIndex = 3;
                    }
                }
                else
                {
                    if (inputManager.GetVerticalAxisUp())
                    {
                        currentIndex = 2;
                    }
                    else if (inputManager.GetHorizontalAxisLeft())
                    {
                        currentIndex = 3;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Two dice sit at 0 and 1. Down from die 0 lands on 2. Down from die 1 lands on 3 with
        /// shuffle or 2 without, which is the confirm button in both cases.
        /// </summary>
        bool TwoDiceRewardInput()
        {
            if (currentIndex == 0)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();

                    return true;
                }
                else if (inputManager.GetHorizontalAxisRight())
                {
                    currentIndex = 1;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    previewCurrentIndex = 0;

                    currentIndex = 2;
                }
            }
            else if (currentIndex == 1)
            {
                if (inputManager.GetVerticalAxisUp())
                {
                    inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();

                    return true;
                }
                else if (inputManager.GetHorizontalAxisLeft())
                {
                    currentIndex = 0;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    previewCurrentIndex = 1;

                    currentIndex = IsShuffleButtonActive() ? 3 : 2;
                }
            }
            else if (currentIndex == 2)
            {
                if (inputManager.GetHorizontalAxisRight())
                {
                    currentIndex = 3;
                }
                else if (inputManager.GetVerticalAxisUp())
                {
                    // With shuffle active, index 2 is the shuffle button and up always goes to die
                    // 0. Without shuffle, index 2 is confirm and up returns to the remembered die.
                    if (IsShuffleButtonActive())
                    {
                        currentIndex = 0;
                    }
                    else
                    {
                        currentIndex = previewCurrentIndex;
                    }
                }
            }
            else if (currentIndex == 3 && IsShuffleButtonActive())
            {
                // Index 3 is the confirm button only when shuffle is active. Without shuffle it is
                // the skip button, and this map has no moves for it.
                if (inputManager.GetHorizontalAxisLeft())
                {
                    currentIndex = 2;
                }
                else if (inputManager.GetVerticalAxisUp())
                {
                    currentIndex = 1;
                }
            }

            return false;
        }
    }
}
