/*
 * Drives controller focus for the victory or defeat score panel, whose zoomableInstances list
 * holds only the panel's current button at index 0. Focus stays on that button, and confirm there
 * turns this input off. Stick up moves focus to the first item of the upper HUD's right list.
 */
namespace Astrea
{
		public class VictoryDefeatScorePanelJoystickInput : RewardJoystickInput
		{
		VictoryDefeatScorePanel victoryDefeatScorePanel = null;

		bool isButton;

		const int FIRST_BUTTON_INDEX = 0;

		protected override bool IsShuffleButtonActive()
		{
			return true;
		}

		public void Initialize(VictoryDefeatScorePanel victoryDefeatScorePanel)
		{
			this.victoryDefeatScorePanel = victoryDefeatScorePanel;

			zoomableInstances.Clear();

			zoomableInstances.Add(this.victoryDefeatScorePanel.CurrentButton.GetComponent<ZoomableInstance>());

			GoToButton();

			DefaultInitialize(enableUpperHUDJoystickinput: true);
		}

		protected override int GetSkipOrLeaveButtonIndex()
		{
			if (!isButton)
			{
				GoToButton();
			}

			return FIRST_BUTTON_INDEX;
		}

		protected override void ConfirmButtonInput()
		{
			if (isButton)
			{
				base.NonRewardButtonsConfirmButtonPressed(false);

				enabled = false;
			}
		}

		/// <summary>
		/// Returns false if Navigation was not used.
		/// </summary>
		protected override bool AxisInput()
		{
			return AxisInputNoReward();
		}

		/// <summary>
		/// Returns false if Navigation was not used.
		/// </summary>
		bool AxisInputNoReward()
		{
			if (inputManager.GetVerticalAxisUp())
			{
				inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
				// True signals that the stick moved focus, here out of the panel.
				return true;
			}

			return false;
		}

		void GoToButton()
		{
			isButton = true;
			currentIndex = FIRST_BUTTON_INDEX;
		}
	}
}
