/*
 * Runs a two-choice analytics consent panel that a gamepad or keyboard can drive: the left/right
 * axis moves a highlight across the zoomable options, and the select button fires the highlighted
 * option's Button click. The two public agreement handlers save the choice, raise the exit event
 * and fade the panel out. OnEnterAnalyticsAgreementPanel fades the panel in and turns on input
 * handling one frame later. Mouse users reach the same handlers through the buttons themselves.
 */
using GalreNia.Events;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea 
{
	public class AnalyticsAgreementPanel : MonoBehaviour
	{
		[Header("Save System")]
		[SerializeField] private SaveSystem saveSystem = default;

		[Header("Components")]
		[SerializeField] private ZoomableInstance[] zoomableInstances = default;
		[SerializeField] private FadeCanvasGroup fadeCanvasGroup = default;

		[Header("Events")]
		[SerializeField] private VoidEvent OnExitAnalyticsAgreementPanel = default;

		private Button[] buttons = default;

		private bool isMenuActive = false;

		private int currentIndex = 0;

		private void Awake()
		{
			// Builds buttons parallel to zoomableInstances, so each index picks the same option in
			// both arrays; every instance needs a Button component.
			buttons = new Button[zoomableInstances.Length];

			for (int i = 0; i < zoomableInstances.Length; i++)
			{
				buttons[i] = zoomableInstances[i].GetComponent<Button>();
			}
		}

		private void Update()
		{			
			// Navigation only runs while a joystick is in use; with the mouse, the buttons' own
			// pointer handling takes over.
			if (ReferenceSingleton<InputManager>.Instance && !ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;
			if (!isMenuActive) return;
			HandleItems();
		}

		private void ResetToFirstOption()
		{
			MouseExitOption(currentIndex);

			currentIndex = 0;

			MouseOverOption(currentIndex);
		}

		/// <summary>
		/// Only one input is handled per frame, checked in this order, so a frame with both a left
		/// axis and a select press only moves the highlight.
		/// </summary>
		private void HandleItems()
		{	
			if (ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisLeft())
			{
				PreviousOption();
			}
			else if (ReferenceSingleton<InputManager>.Instance.GetHorizontalAxisRight())
			{
				NextOption();
			}
			else if (ReferenceSingleton<InputManager>.Instance.GetSelectButtonUp())
			{
				MouseExitOption(currentIndex);

				SelectOption(currentIndex);
			}
			else if (ReferenceSingleton<InputManager>.Instance.GetCancelButtonUp())
			{
				ResetToFirstOption();
			}
			else if (ReferenceSingleton<InputManager>.Instance.GetStartButtonUp())
			{
				// Start always confirms the first option: it moves the highlight to index 0, then
				// clicks that button.
				ResetToFirstOption();

				SelectOption(currentIndex);
			}
		}

		private void PreviousOption()
		{
			MouseExitOption(currentIndex);

			currentIndex--;

			// Movement clamps at the ends rather than wrapping; at index 0, pressing left stays on
			// 0.
			if (currentIndex < 0) currentIndex = 0;

			MouseOverOption(currentIndex);
		}
		private void NextOption()
		{
			MouseExitOption(currentIndex);

			currentIndex++;

			// With two options at index 1, pressing right keeps the index at 1.
			if (currentIndex >= zoomableInstances.Length) currentIndex = zoomableInstances.Length - 1;

			MouseOverOption(currentIndex);
		}

		public void SelectOption(int index)
		{
			buttons[index].onClick.Invoke();
		}

		private void MouseExitOption(int index)
		{
			zoomableInstances[index].OnMouseExit();
		}
		private void MouseOverOption(int index)
		{
			zoomableInstances[index].OnMouseOver();
		}

		private void HidePanel()
		{
			fadeCanvasGroup.Fade(false, null, -1f);

			// Clearing the flag makes Update skip HandleItems, so the hidden panel ignores input.
			isMenuActive = false;
		}

		public void OnAgreementButtonNo()
		{
			saveSystem.SaveAgreement(false);

			OnExitAnalyticsAgreementPanel.Raise();

			HidePanel();
		}
		public void OnAgreementButtonYes()
		{
			saveSystem.SaveAgreement(true);

			ReferenceSingleton<AnalyticsManager>.Instance.ConsentGiven();

			OnExitAnalyticsAgreementPanel.Raise();

			HidePanel();
		}

		public void OnEnterAnalyticsAgreementPanel()
		{
			fadeCanvasGroup.Fade(true, null, -1f);

			// Enabling input a frame later means HandleItems does not run in the same frame the
			// panel opens.
			InvokeAlternatives.InvokeAfterFrame(this, () => isMenuActive = true, false);

			if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;

			ResetToFirstOption();
		}

		public void OnInputChangedToMouseToggleObjects(bool value)
		{
			// True drops the highlight on the current option; false restores it there.
			if (value)
			{
				MouseExitOption(currentIndex);
			}
			else
			{
				MouseOverOption(currentIndex);
			}
		}
	}
}
