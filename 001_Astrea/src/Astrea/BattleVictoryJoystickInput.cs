/*
 * Runs joystick navigation on the battle victory panel over a list in which index 0 is the panel's
 * button and, when there are rewards, indices 1 onward are the reward holder's instances. isButton
 * records whether focus is on the button. GoToButton and ExitButton move focus between the button
 * and the rewards, while lastIndexOnZoomable keeps the reward to return to. Up from a reward hands
 * focus to the upper HUD and returns true; other movement stays in the panel and returns false.
 */
using UnityEngine;

namespace Astrea
{
    public class BattleVictoryJoystickInput : RewardJoystickInput
    {
        private ZoomableInstance buttonZoomableInstance;
        private BattleVictoryPanel battleVictoryPanel;

        private bool isButton;
        private int lastIndexOnZoomable;

        /// <summary>
        /// Half the reward count, rounded down. Up from rewards 1 through this index tries the
        /// upper HUD's left side; for example, 5 rewards give 2, so rewards 1 and 2 go left and
        /// rewards 3 to 5 go right.
        /// </summary>
        private int maxIndexToGoLeftUpper;

        private bool hasReward;

        private const int FIRST_REWARD_INDEX = 1;
        private const int FIRST_BUTTON_INDEX = 0;

        protected override bool IsShuffleButtonActive()
        {
            return true;
        }

        public void Initialize(BattleVictoryPanel battleVictoryPanel, bool hasReward = false)
        {
            this.battleVictoryPanel = battleVictoryPanel;
            this.hasReward = hasReward;
            zoomableInstances.Clear();
            zoomableInstances.Add(battleVictoryPanel.CurrentButton.GetComponent<ZoomableInstance>());

            // With rewards, focus starts on the button but remembers reward 1, so the first up
            // lands on the first reward.
            if (this.hasReward)
            {
                ZoomableInstance[] zoomableInstanceReward = this.battleVictoryPanel.RewardHolder.GetComponent<RewardHolder>().GetAllZoomableInstances();
                maxIndexToGoLeftUpper = zoomableInstanceReward.Length / 2;
                zoomableInstances.AddRange(zoomableInstanceReward);
                GoToButton(FIRST_REWARD_INDEX);
            }
            else
            {
                GoToButton(FIRST_BUTTON_INDEX);
            }

            DefaultInitialize(true);
        }

        /// <summary>
        /// Leaving from a reward first moves focus to the button, remembering that reward, then
        /// reports the button's index.
        /// </summary>
        protected override int GetSkipOrLeaveButtonIndex()
        {
            if (!isButton)
                GoToButton(currentIndex);
            return FIRST_BUTTON_INDEX;
        }

        /// <summary>
        /// Confirm does nothing here while a reward is selected.
        /// </summary>
        protected override void ConfirmButtonInput()
        {
            if (isButton)
                NonRewardButtonsConfirmButtonPressed();
        }

        protected override bool AxisInput()
        {
            if (hasReward)
            {
                return AxisInputReward();
            }
            else
            {
                return AxisInputNoReward();
            }
        }

        private bool AxisInputReward()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                if (isButton)
                {
                    ExitButton();
                }
                else
                {
                    if (currentIndex >= 1 && currentIndex <= maxIndexToGoLeftUpper)
                    {
                        inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                        return true;
                    }
                    else
                    {
                        inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                        return true;
                    }
                }
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                if (!isButton)
                    GoToButton(currentIndex);
            }
            else if (inputManager.GetHorizontalAxisRight())
            {
                if (!isButton)
                {
                    ++currentIndex;
                    // Clamped to the last reward. Left is clamped to 1, so horizontal movement
                    // never reaches index 0, which belongs to the button.
                    currentIndex = Mathf.Min(zoomableInstances.Count - 1, currentIndex);
                }
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                if (!isButton)
                {
                    --currentIndex;
                    currentIndex = Mathf.Max(1, currentIndex);
                }
            }
            return false;
        }

        private bool AxisInputNoReward()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The parameter shadows the inherited field. The field is set to 0 through
        /// this.currentIndex, and the parameter is kept as the reward to return to.
        /// </summary>
        private void GoToButton(int currentIndex)
        {
            isButton = true;
            lastIndexOnZoomable = currentIndex;
            this.currentIndex = 0;
        }

        private void ExitButton()
        {
            isButton = false;
            this.currentIndex = lastIndexOnZoomable;
        }
    }
}
