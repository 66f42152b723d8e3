/*
 * Moves gamepad focus along the event buttons of MeissaBattleHandler that are active in the
 * hierarchy. Initialize collects them in array order and starts on the first one. AxisInput clamps
 * left and right moves to that row and sends up presses to the upper HUD.
 */
using UnityEngine;

namespace Astrea
{
    public class MeissaBattleHandlerJoystickInput : RewardJoystickInput
    {
        protected override bool IsShuffleButtonActive() { return true; }

        public void Initialize(MeissaBattleHandler meissaBattleHandler)
        {
            zoomableInstances.Clear();

            for (int i = 0; i < meissaBattleHandler.EventButtons.Length; i++)
            {
                // Hidden buttons are left out, so indexes count only the visible buttons.
                if (meissaBattleHandler.EventButtons[i].gameObject.activeInHierarchy)
                {
                    zoomableInstances.Add(meissaBattleHandler.EventButtons[i].GetComponent<ZoomableInstance>());
                }
            }

            currentIndex = 0;
            DefaultInitialize();
        }

        /// <summary>
        /// The skip or leave button is taken to be the last collected button.
        /// </summary>
        protected override int GetSkipOrLeaveButtonIndex() { return zoomableInstances.Count - 1; }

        protected override void ConfirmButtonInput()
        {
            NonRewardButtonsConfirmButtonPressed();
        }

        protected override bool AxisInput()
        {
            if (inputManager.GetVerticalAxisUp() == true)
            {
                // Up from the first button tries the upper HUD's left side; from any other button
                // it goes to the right side.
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
            else if (inputManager.GetHorizontalAxisRight() == true)
            {
                currentIndex++;
                // Clamped at the ends: with three buttons, right at index 2 stays at 2 and left at
                // 0 stays at 0.
                currentIndex = Mathf.Min(zoomableInstances.Count - 1, currentIndex);
            }
            else if (inputManager.GetHorizontalAxisLeft() == true)
            {
                currentIndex--;
                currentIndex = Mathf.Max(0, currentIndex);
            }

            return false;
        }
    }
}
