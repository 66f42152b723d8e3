/*
 * Drives joystick navigation over the active event buttons of a CorruptedChestBattleHandler, laid
 * out as one row. The shuffle button is always reported active, and the last listed button serves
 * as the skip or leave button. Select always goes to the base non-reward handler, and moving up
 * hands focus to the upper HUD.
 */
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

namespace Astrea
{
    public class CorruptedChestBattleHandlerJoystickInput : RewardJoystickInput
    {
        private CorruptedChestBattleHandler corruptedChestBattleHandler;

        protected override bool IsShuffleButtonActive()
        {
            return true;
        }

        public void Initialize(CorruptedChestBattleHandler corruptedChestBattleHandler)
        {
            this.corruptedChestBattleHandler = corruptedChestBattleHandler;

            zoomableInstances.Clear();

            // Inactive buttons are left out, so indices count only visible buttons.
            for (int i = 0; i < corruptedChestBattleHandler.EventButtons.Length; i++)
            {
                if (corruptedChestBattleHandler.EventButtons[i].gameObject.activeInHierarchy)
                {
                    zoomableInstances.Add(corruptedChestBattleHandler.EventButtons[i].GetComponent<ZoomableInstance>());
                }
            }

            currentIndex = 0;

            DefaultInitialize(true);
        }

        protected override int GetSkipOrLeaveButtonIndex()
        {
            // Example: three active buttons give index 2.
            return zoomableInstances.Count - 1;
        }

        protected override void ConfirmButtonInput()
        {
            NonRewardButtonsConfirmButtonPressed(false);
        }

        protected override bool AxisInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                // Up always leaves this panel: the first button tries the upper HUD's left first
                // item and otherwise its right one, and any other button goes to the right first
                // item.
                if(currentIndex == 0)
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
            else if (inputManager.GetHorizontalAxisRight())
            {
                // Left and right are clamped to the list ends and return false.
                currentIndex++;
                currentIndex = Mathf.Min(zoomableInstances.Count - 1, currentIndex);
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                currentIndex--;
                currentIndex = Mathf.Max(0, currentIndex);
            }

            return false;
        }
    }
}
