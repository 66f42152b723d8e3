/*
 * Drives controller focus for the unlockables panel. Its zoomableInstances list holds the continue
 * button at index 0 and each unlockable after it. isButton marks focus on the button, and
 * lastIndexOnZoomable remembers the unlockable that Up returns to when leaving the button.
 * Horizontal moves stay among the unlockables, from index 1 to the last one.
 */
using UnityEngine;

namespace Astrea
{
		public class UnlockablesPanelJoystickInput : RewardJoystickInput
		{
		UnlockablesPanel unlockablesPanel = null;

		bool isButton;
		int maxIndexToGoLeftUpper;
		int lastIndexOnZoomable;
		int countInstances = 0;

		const int FIRST_REWARD_INDEX = 1;
		const int FIRST_BUTTON_INDEX = 0;

		protected override bool IsShuffleButtonActive()
		{
			return true;
		}

		public void Initialize(UnlockablesPanel unlockablesPanel)
		{
			this.unlockablesPanel = unlockablesPanel;

			zoomableInstances.Clear();

			zoomableInstances.Add(this.unlockablesPanel.ContinueButtonfadeCanvasGroup.GetComponent<ZoomableInstance>());

			var unlockableRewardList = this.unlockablesPanel.UnlockablesInstances;

			for (int i = 0; i < unlockableRewardList.Count; i++)
			{
				zoomableInstances.Add(unlockableRewardList[i].GetComponent<ZoomableInstance>());
			}

			countInstances = unlockableRewardList.Count;

			maxIndexToGoLeftUpper = unlockableRewardList.Count / 2;

			// With unlockables, focus still starts on the button, but Up then goes to the first
			// unlockable.
			if (countInstances > 0)
			{
				GoToButton(FIRST_REWARD_INDEX);
			}
			else
			{
				GoToButton(FIRST_BUTTON_INDEX);
			}

			DefaultInitialize(enableUpperHUDJoystickinput: false);
		}

		protected override int GetSkipOrLeaveButtonIndex()
		{
			if (!isButton)
			{
				// Leaving an unlockable this way saves its index, so Up can return to it.
				GoToButton(currentIndex);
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
			// Up leaves the button only when unlockables exist, since nothing else sits above it.
			if (inputManager.GetVerticalAxisUp() && countInstances > 0)
			{
				if (isButton)
				{
					ExitButton();
				}
			}
			else if (inputManager.GetVerticalAxisDown() && !isButton)
			{
				GoToButton(currentIndex);
			}
			else if (inputManager.GetHorizontalAxisRight() && !isButton)
			{
				currentIndex++;
				currentIndex = Mathf.Min(zoomableInstances.Count - 1, currentIndex);
			}
			else if (inputManager.GetHorizontalAxisLeft() && !isButton)
			{
				currentIndex--;
				currentIndex = Mathf.Max(FIRST_REWARD_INDEX, currentIndex);
			}

			// Every branch returns false, including those that moved focus.
			return false;
		}

		/// <summary>
		/// The parameter hides the base field: the value passed is saved for ExitButton, while the
		/// field is set to the button.
		/// </summary>
		void GoToButton(int currentIndex)
		{
			isButton = true;
			lastIndexOnZoomable = currentIndex;
			this.currentIndex = FIRST_BUTTON_INDEX;
		}

		void ExitButton()
		{
			isButton = false;
			currentIndex = lastIndexOnZoomable;
		}
	}
}
