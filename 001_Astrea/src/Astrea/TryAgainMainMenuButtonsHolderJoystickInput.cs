/*
 * Gamepad navigation for the buttons of a TryAgainMainMenuButtonsHolder, moved through as one row.
 * Initialize copies the holder's active zoomable instances in the order given and starts on the
 * first one. Slot 1 is always reported as the skip/leave button.
 */
using UnityEngine.UI;
using UnityEngine;
using DNA.Gameplay;
using DNA.Gameplay.Common;
using DNA.Gameplay.Player;

namespace Astrea
{
    public class TryAgainMainMenuButtonsHolderJoystickInput : RewardJoystickInput
    {
        ZoomableInstance buttonZoomableInstance;
        bool isButton;

        bool hasReward;

        const int FIRST_BUTTON_INDEX = 0;
        protected override bool IsShuffleButtonActive()
        {
            return true;
        }
        public void Initialize(TryAgainMainMenuButtonsHolder tryAgainMainMenuButtonsHolder)
        {
            zoomableInstances.Clear();
            zoomableInstances.AddRange(tryAgainMainMenuButtonsHolder.GetAllActiveZoomableInstances());
            currentIndex = FIRST_BUTTON_INDEX;
            DefaultInitialize(true);
        }
        protected override int GetSkipOrLeaveButtonIndex()
        {
            return 1;
        }
        /// <summary>
        /// Each confirm press uses the base non-reward handling.
        /// </summary>
        protected override void ConfirmButtonInput()
        {
            NonRewardButtonsConfirmButtonPressed(false);
        }
        protected override bool AxisInput()
        {
            return AxisInputNoReward();
        }
        /// <summary>
        /// Up moves to the upper HUD's left side from slot 0 and to its right side from any other
        /// slot, returning true. Left and Right step one slot clamped to 0..Count-1: with 2 buttons
        /// at slot 0, Left gives -1, then Max(0, -1) = 0.
        /// </summary>
        bool AxisInputNoReward()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                if (currentIndex == 0)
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
            bool goToRightButton = inputManager.GetHorizontalAxisRight();
            if (goToRightButton)
            {
                currentIndex++;
                currentIndex = Mathf.Min(zoomableInstances.Count - 1, currentIndex);
            }
            else
            {
                bool goToLeftButton = inputManager.GetHorizontalAxisLeft();
                if (goToLeftButton)
                {
                    currentIndex--;
                    currentIndex = Mathf.Max(0, currentIndex);
                }
            }
            return false;
        }
    }
}
