/*
 * Companion preview for sentinel set grids. Previous and next step through the items of the set
 * the selected sentinel came from, and with a joystick the set's inspection cursor follows the
 * item now shown.
 */
using UnityEngine;

namespace Astrea
{
	public class CompanionPreviewSentinelsSetsMod : RunStatsCompanionPreviewCanvas
	{
		private SentinelItemSentinelsSetsMod sentinelItemSentinelsSetsMod;

		private InputManager input => ReferenceSingleton<InputManager>.Instance;

		public override void OnShowCompanionPreview(RuntimeCompanion value)
		{
			base.OnShowCompanionPreview(value);
			input.InitializeRunstatsCompanionPreviewJoystickInput(this, check: true);
		}

		public override void OnSelectSentinelItem(SentinelItem sentinelItem)
		{
			// The cast expects a SentinelItemSentinelsSetsMod. Its set's zoomable instances become
			// the list that previous and next move through before the base handles the selection.
			sentinelItemSentinelsSetsMod = sentinelItem as SentinelItemSentinelsSetsMod;
			SetListSentinelItems(sentinelItemSentinelsSetsMod.HorizontalSentinelsSet.ZoomableInstances);
			base.OnSelectSentinelItem(sentinelItem);
		}

		public override void OnPreviousButton()
		{
			base.OnPreviousButton();
			if (input.IsJoystickBeingUsed)
			{
				// Keeps the set's inspection cursor on the item now previewed.
				sentinelItemSentinelsSetsMod.HorizontalSentinelsSet.SetNewZoomable(currentSentinelItem);
			}
		}

		public override void OnNextButton()
		{
			base.OnNextButton();
			if (input.IsJoystickBeingUsed)
			{
				sentinelItemSentinelsSetsMod.HorizontalSentinelsSet.SetNewZoomable(currentSentinelItem);
			}
		}
	}
}
