/*
 * A sentinel item for set grids that also records the HorizontalSentinelsSet that spawned it.
 * CompanionPreviewSentinelsSetsMod reads that set through the property.
 */
using System.Collections.Generic;

namespace Astrea
{
	public class SentinelItemSentinelsSetsMod : SentinelItem
	{
		private HorizontalSentinelsSet horizontalSentinelsSet;

		public HorizontalSentinelsSet HorizontalSentinelsSet => horizontalSentinelsSet;

		public virtual void SetSentinel(HorizontalSentinelsSet horizontalSentinelsSet, CompanionData value, int level, bool runStats, List<StartingEffect> startingEffectsAdded, int lineIndex = 0, int elementIndex = 0)
		{
			// The stored set is read by the preview to step through its items and to move its
			// cursor.
			this.horizontalSentinelsSet = horizontalSentinelsSet;
			// Items shown in set grids are always shown as discovered.
			SetSentinel(value, level, runStats, startingEffectsAdded, lineIndex, elementIndex, forceDiscovered: true);
		}
	}
}
