/*
 * A horizontal set of sentinels. Each companion gets a pooled sentinel item in the grid, and the
 * set can move its inspection cursor to a given item.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
	public class HorizontalSentinelsSet : SpawnItemHorizontalSet<CompanionData>
	{
		public void SetNewZoomable(SentinelItem sentinelItemSentinelsSetsMod)
		{
			// Copies the item's row and column so that UpdateInspection continues from it.
			currentZoomableInstanceIndex = sentinelItemSentinelsSetsMod.ElementIndex;
			currentZoomableInstanceLineIndex = sentinelItemSentinelsSetsMod.LineIndex;
			currentZoomableInstance = sentinelItemSentinelsSetsMod;
		}

		protected override GameObject InitializeItem(CompanionData itemData, int lineIndex, int elementIndex)
		{
			GameObject itemObj = ReferenceSingleton<PoolHandler>.Instance.GetObject(itemInstancePrefab.name, contentGridLayout.transform);
			// Items are set to level 0 with run stats and no starting effects. They keep their row
			// and column, which SetNewZoomable reads back.
			itemObj.GetComponent<SentinelItemSentinelsSetsMod>().SetSentinel(this, itemData, 0, runStats: true, new List<StartingEffect>(), lineIndex, elementIndex);
			return itemObj;
		}
	}
}
