/*
 * Gamepad navigation over a ShrineProp's event buttons, moved through as one row. Initialize lists
 * only the buttons active at that moment, so slot numbers count active buttons, and the last slot
 * is treated as the skip/leave button.
 */
using UnityEngine;
using UnityEngine.UI;
using DNA.Gameplay;
using DNA.Gameplay.Common;
using DNA.Gameplay.Player;

namespace Astrea
{
    public class ShrineJoystickInput : RewardJoystickInput
    {
        protected override bool IsShuffleButtonActive()
        {
            return true;
        }
        public void Initialize(ShrineProp shrineProp)
        {
            zoomableInstances.Clear();
            for (int a = 0; a < shrineProp.EventButtons.Length; a++)
            {
                if (shrineProp.EventButtons[a].gameObject.activeInHierarchy)
                {
                    zoomableInstances.Add(shrineProp.EventButtons[a].GetComponent<ZoomableInstance>());
                }
            }
            currentIndex = 0;
            DefaultInitialize(true);
        }
        protected override int GetSkipOrLeaveButtonIndex()
        {
            return zoomableInstances.Count - 1;
        }
        /// <summary>
        /// Each confirm press uses the base non-reward handling.
        /// </summary>
        protected override void ConfirmButtonInput()
        {
            NonRewardButtonsConfirmButtonPressed(false);
        }
        /// <summary>
        /// Up moves to the upper HUD, to its left side from the first two slots and to its right
        /// side otherwise, and returns true. Left and Right step one slot, clamped to the list:
        /// with 3 buttons at slot 2, Right gives 3, then Min(2, 3) = 2.
        /// </summary>
        protected override bool AxisInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                if(currentIndex == 0 || currentIndex == 1)
                {
                    inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                }
                else
                {
                    inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                }
                return true;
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
