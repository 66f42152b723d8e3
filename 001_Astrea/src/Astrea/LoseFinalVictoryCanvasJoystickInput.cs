/*
 * Gives the gamepad a single row of buttons on the lose or victory screen. Initialize picks the
 * buttons. A victory, a non-demo loss, and a demo loss without isCellariusUnlockedDemo each get
 * only the continue button. A demo loss with isCellariusUnlockedDemo set gets try-again and
 * main-menu. AxisInput moves along the row without wrapping and sends up presses to the upper HUD.
 * ConfirmButtonInput presses the focused button once and then disables the component.
 */
using UnityEngine;

namespace Astrea
{
    public class LoseFinalVictoryCanvasJoystickInput : RewardJoystickInput
    {
        private ZoomableInstance buttonZoomableInstance;
        private PlayerLoseVictoryPanel playerLoseVictoryPanel;

        bool isCellariusUnlockedDemo;
        bool isDemo;

        protected override bool IsShuffleButtonActive() { return true; }

        public void Initialize(PlayerLoseVictoryPanel playerLoseVictoryPanel, bool isVictory, bool isDemo = false, bool isCellariusUnlockedDemo = false)
        {
            this.playerLoseVictoryPanel = playerLoseVictoryPanel;
            this.isCellariusUnlockedDemo = isCellariusUnlockedDemo;

            this.isDemo = isDemo;

            zoomableInstances.Clear();

            if (isVictory)
            {
                zoomableInstances.Add(this.playerLoseVictoryPanel.ContinueButton.GetComponent<ZoomableInstance>());
            }
			else if (isDemo)
			{
				// Only this branch yields two entries; every other case leaves a single button at
				// index 0.
				if (isCellariusUnlockedDemo)
				{
                    TryAgainMainMenuButtonsHolder tryAgainMainMenuButtonsHolder = this.playerLoseVictoryPanel.TryAgainMainMenuButtonsHolder.GetComponent<TryAgainMainMenuButtonsHolder>();

					zoomableInstances.Add(tryAgainMainMenuButtonsHolder.TryAgainButton);
					zoomableInstances.Add(tryAgainMainMenuButtonsHolder.MainMenuButton);
				}
				else
				{
					zoomableInstances.Add(this.playerLoseVictoryPanel.ContinueButton.GetComponent<ZoomableInstance>());
				}
			}
			else
			{
				zoomableInstances.Add(this.playerLoseVictoryPanel.ContinueButton.GetComponent<ZoomableInstance>());
			}

			DefaultInitialize();
        }

        protected override int GetSkipOrLeaveButtonIndex() { return 0; }

        protected override void ConfirmButtonInput()
        {
            NonRewardButtonsConfirmButtonPressed();
            enabled = false;
        }

        protected override bool AxisInput()
        {
            if (inputManager.GetVerticalAxisUp() == true)
            {
				// Only the first button of the two-button demo layout sends up to the upper HUD's
				// left side; every other case goes to its right side.
				if (currentIndex == 0 && isCellariusUnlockedDemo && isDemo)
				{
					inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
					return true;
				}

				inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                return true;
            }
            else if (inputManager.GetHorizontalAxisRight() == true)
            {
                currentIndex++;
                // Clamped rather than wrapped: with two buttons, right at index 1 gives 2, then
                // Min(1, 2) keeps it at 1.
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
