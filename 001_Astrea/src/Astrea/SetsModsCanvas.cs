/*
 * Hosts four choose-sets panels as tabs and tracks which one is shown. Tab presses go through
 * TryToSwitchToNewState, which raises the old panel's hide event before the new panel's show
 * event. Showing the canvas fades it in and re-raises the current panel's show event, while hiding
 * it raises the current panel's hide event and fades it out. With a joystick, Update steps through
 * the tabs on shoulder button release, except while a dice or sentinel preview is open.
 */
using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
	public class SetsModsCanvas : MonoBehaviour
	{
		/// <summary>
		/// The declared order is the order NextState and PreviousState move through. As the first
		/// value, VirtuesSets is the state before any tab is pressed.
		/// </summary>
		public enum PanelState
		{
			VirtuesSets,
			StarterDiceSets,
			BlessingsSets,
			SentinelsSets
		}

		[Header("Components")]
		[SerializeField]
		private FadeCanvasGroup fadeCanvasGroup;

		[SerializeField]
		private GameObject canvasTabCursor;

		[Header("Events Show Panel")]
		[SerializeField]
		private VoidEvent OnShowChooseVirtuesSetsPanel;

		[SerializeField]
		private VoidEvent OnShowChooseStarterDiceSetsPanel;

		[SerializeField]
		private VoidEvent OnShowChooseBlessingsSetsPanel;

		[SerializeField]
		private VoidEvent OnShowChooseSentinelsSetsPanel;

		[Header("Events Hide Panel")]
		[SerializeField]
		private VoidEvent OnHideChooseVirtuesSetsPanel;

		[SerializeField]
		private VoidEvent OnHideChooseStarterDiceSetsPanel;

		[SerializeField]
		private VoidEvent OnHideChooseBlessingsSetsPanel;

		[SerializeField]
		private VoidEvent OnHideChooseSentinelsSetsPanel;

		[Header("Settings Tab Button")]
		[SerializeField]
		private Button settingsTabVirtuesSetsPanelButton;

		[SerializeField]
		private Button settingsTabStarterDiceSetsPanelButton;

		[SerializeField]
		private Button settingsTabBlessingsSetsPanelButton;

		[SerializeField]
		private Button settingsTabSentinelsSetsPanelButton;

		private PanelState currentPanelState;

		private bool isOnSetsModsCanvas;

		/// <summary>
		/// Set by the preview show handlers and cleared by the RunStats hide handlers. Either flag
		/// stops Update from switching tabs.
		/// </summary>
		private bool isOnDicePreview;

		private bool isOnSentinelPreview;

		private InputManager inputManageer => ReferenceSingleton<InputManager>.Instance;

		private void Update()
		{
			if (!inputManageer.IsJoystickBeingUsed || !isOnSetsModsCanvas || isOnDicePreview || isOnSentinelPreview)
			{
				return;
			}
			// Only one shoulder release is handled per call, and the right shoulder is checked
			// first.
			if (inputManageer.GetRightShoulderButtonUp())
			{
				NextState();
			}
			else if (inputManageer.GetLeftShoulderButtonUp())
			{
				PreviousState();
			}
		}

		/// <summary>
		/// Invokes the next tab button's onClick rather than changing state directly, so the same
		/// listeners as a mouse click run. There is no wrap: on SentinelsSets nothing happens.
		/// </summary>
		private void NextState()
		{
			switch (currentPanelState)
			{
			case PanelState.VirtuesSets:
				settingsTabStarterDiceSetsPanelButton.onClick.Invoke();
				break;
			case PanelState.StarterDiceSets:
				settingsTabBlessingsSetsPanelButton.onClick.Invoke();
				break;
			case PanelState.BlessingsSets:
				settingsTabSentinelsSetsPanelButton.onClick.Invoke();
				break;
			}
		}

		/// <summary>
		/// Mirror of NextState, moving one tab back. On VirtuesSets nothing happens.
		/// </summary>
		private void PreviousState()
		{
			switch (currentPanelState)
			{
			case PanelState.StarterDiceSets:
				settingsTabVirtuesSetsPanelButton.onClick.Invoke();
				break;
			case PanelState.BlessingsSets:
				settingsTabStarterDiceSetsPanelButton.onClick.Invoke();
				break;
			case PanelState.SentinelsSets:
				settingsTabBlessingsSetsPanelButton.onClick.Invoke();
				break;
			}
		}

		private void Hide()
		{
			// The current panel's hide event is raised before the canvas fades out.
			HideCurrentPanel();
			fadeCanvasGroup.Fade(toggle: false);
		}

		private void ShowCurrentPanel()
		{
			switch (currentPanelState)
			{
			case PanelState.VirtuesSets:
				OnShowChooseVirtuesSetsPanel.Raise();
				break;
			case PanelState.StarterDiceSets:
				OnShowChooseStarterDiceSetsPanel.Raise();
				break;
			case PanelState.BlessingsSets:
				OnShowChooseBlessingsSetsPanel.Raise();
				break;
			case PanelState.SentinelsSets:
				OnShowChooseSentinelsSetsPanel.Raise();
				break;
			default:
				break;
			}
		}

		private void HideCurrentPanel()
		{
			switch (currentPanelState)
			{
			case PanelState.VirtuesSets:
				OnHideChooseVirtuesSetsPanel.Raise();
				break;
			case PanelState.StarterDiceSets:
				OnHideChooseStarterDiceSetsPanel.Raise();
				break;
			case PanelState.BlessingsSets:
				OnHideChooseBlessingsSetsPanel.Raise();
				break;
			case PanelState.SentinelsSets:
				OnHideChooseSentinelsSetsPanel.Raise();
				break;
			default:
				break;
			}
		}

		private void TryToSwitchToNewState(PanelState newPanelState)
		{
			// Pressing the tab already shown does nothing, so its show event is not raised a
			// second time.
			if (currentPanelState != newPanelState)
			{
				HideCurrentPanel();
				currentPanelState = newPanelState;
				ShowCurrentPanel();
			}
		}

		public void OnShowSetsModsCanvas()
		{
			isOnSetsModsCanvas = true;
			fadeCanvasGroup.Fade(toggle: true);
			canvasTabCursor.SetActive(value: true);
			// Raises the show event for the tab last chosen, so reopening the canvas returns to
			// that tab.
			ShowCurrentPanel();
		}

		public void OnHideSetsModsCanvas()
		{
			isOnSetsModsCanvas = false;
			Hide();
		}

		public void OnShowDicePreviewStarterDiceSets(Dice dice)
		{
			// Unlike the panels' own preview flags, this one is set at once, not a frame later.
			isOnDicePreview = true;
		}

		public void RunStatsOnHideDicePreview()
		{
			isOnDicePreview = false;
		}

		public void OnShowCompanionPreviewSentinelsSetsMod(RuntimeCompanion runtimeCompanion)
		{
			isOnSentinelPreview = true;
		}

		public void RunStatsOnHideCompanionPreview()
		{
			isOnSentinelPreview = false;
		}

		public void OnTabPressedVirtuesSets()
		{
			TryToSwitchToNewState(PanelState.VirtuesSets);
		}

		public void OnTabPressedStarterDiceSets()
		{
			TryToSwitchToNewState(PanelState.StarterDiceSets);
		}

		public void OnTabPressedBlessingsSets()
		{
			TryToSwitchToNewState(PanelState.BlessingsSets);
		}

		public void OnTabPressedSentinelsSets()
		{
			TryToSwitchToNewState(PanelState.SentinelsSets);
		}
	}
}
