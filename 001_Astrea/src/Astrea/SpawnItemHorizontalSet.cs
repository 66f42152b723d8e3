/*
 * Base class for horizontal sets that spawn one pooled item per entry into a grid and let a
 * joystick move through the items. Populate returns the old children to the pool, then builds
 * zoomableInstances as rows as wide as the grid's column count. InitializeInspect places the
 * cursor on the first item, and UpdateInspection moves it by row and column on each call.
 * Subclasses supply InitializeItem, which creates the object for one entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
	public abstract class SpawnItemHorizontalSet<T> : HorizontalSet<T, List<ZoomableInstance>>
	{
		[Header("Configs")]
		[SerializeField]
		protected GameObject itemInstancePrefab;

		[SerializeField]
		protected GridLayoutGroup contentGridLayout;

		/// <summary>
		/// Number of items per row, read from the grid's constraintCount in Populate and used to
		/// split the items into rows.
		/// </summary>
		protected int maxItemByLine;

		protected abstract GameObject InitializeItem(T itemData, int lineIndex, int elementIndex);

		public override void Populate(List<T> itemList, int indexHorizontalSet, string publishedId, string setId, bool isSelected = false)
		{
			base.Populate(itemList, indexHorizontalSet, publishedId, setId, isSelected);
			maxItemByLine = contentGridLayout.constraintCount;
			Store();
			int lastLineIndex = 0;
			zoomableInstances.Clear();
			zoomableInstances.Add(new List<ZoomableInstance>());
			for (int i = 0; i < itemList.Count; i++)
			{
				int lineIndex = i / maxItemByLine;
				int elementIndex = i % maxItemByLine;
				T itemData = itemList[i];
				if (lastLineIndex < lineIndex)
				{
					lastLineIndex = lineIndex;
					zoomableInstances.Add(new List<ZoomableInstance>());
				}
				GameObject itemInstance = InitializeItem(itemData, lineIndex, elementIndex);
				zoomableInstances[lineIndex].Add(itemInstance.GetComponent<ZoomableInstance>());
			}
		}

		/// <summary>
		/// Returns true after a move or after leaving inspection, and false after a select or when
		/// there is no input.
		/// </summary>
		public override bool UpdateInspection()
		{
			if (inputManager.GetHorizontalAxisLeft())
			{
				if (currentZoomableInstance != null)
				{
					currentZoomableInstance.OnMouseExit();
				}
				currentZoomableInstanceIndex--;
				// Moving left past the first item ends inspection instead of wrapping to the other
				// end.
				if (currentZoomableInstanceIndex < 0)
				{
					DisableInspection();
					return true;
				}
				currentZoomableInstance = zoomableInstances[currentZoomableInstanceLineIndex][currentZoomableInstanceIndex];
				currentZoomableInstance.OnMouseOver();
			}
			else if (inputManager.GetHorizontalAxisRight())
			{
				if (currentZoomableInstance != null)
				{
					currentZoomableInstance.OnMouseExit();
				}
				currentZoomableInstanceIndex++;
				// Moving right stops at the last item of the current row.
				if (currentZoomableInstanceIndex >= zoomableInstances[currentZoomableInstanceLineIndex].Count)
				{
					currentZoomableInstanceIndex = zoomableInstances[currentZoomableInstanceLineIndex].Count - 1;
				}
				currentZoomableInstance = zoomableInstances[currentZoomableInstanceLineIndex][currentZoomableInstanceIndex];
				currentZoomableInstance.OnMouseOver();
			}
			else if (inputManager.GetVerticalAxisUp())
			{
				if (currentZoomableInstance != null)
				{
					currentZoomableInstance.OnMouseExit();
				}
				currentZoomableInstanceLineIndex--;
				if (currentZoomableInstanceLineIndex < 0)
				{
					ResetLineIndex();
				}
				currentZoomableInstance = zoomableInstances[currentZoomableInstanceLineIndex][currentZoomableInstanceIndex];
				return true;
			}
			if (inputManager.GetVerticalAxisDown())
			{
				if (currentZoomableInstance != null)
				{
					currentZoomableInstance.OnMouseExit();
				}
				currentZoomableInstanceLineIndex++;
				// Moving down stops at the last row, and the column is clamped to the new row's
				// length. For example, from column 2 into a row holding one item, the cursor lands
				// on column 0.
				if (currentZoomableInstanceLineIndex >= zoomableInstances.Count)
				{
					currentZoomableInstanceLineIndex = zoomableInstances.Count - 1;
				}
				if (currentZoomableInstanceIndex >= zoomableInstances[currentZoomableInstanceLineIndex].Count)
				{
					currentZoomableInstanceIndex = zoomableInstances[currentZoomableInstanceLineIndex].Count - 1;
				}
				currentZoomableInstance = zoomableInstances[currentZoomableInstanceLineIndex][currentZoomableInstanceIndex];
				return true;
			}
			if (inputManager.GetSelectButtonUp())
			{
				// Clicks the current item's Button only when it has one.
				currentZoomableInstance.GetComponent<Button>()?.onClick.Invoke();
				return false;
			}
			if (inputManager.GetCancelButtonUp())
			{
				DisableInspection();
				return true;
			}
			return false;
		}

		protected override void InitializeInspect()
		{
			toggle.GetComponent<ZoomableInstance>().OnMouseExit();
			// With no rows, or an empty first row as Populate leaves for an empty list, hover
			// returns to the set's toggle and inspection does not start.
			if (zoomableInstances == null)
			{
				OnToggleMouseOver();
				return;
			}
			if (zoomableInstances.Count == 0)
			{
				OnToggleMouseOver();
				return;
			}
			if (zoomableInstances[0].Count == 0)
			{
				OnToggleMouseOver();
				return;
			}
			isInspecting = true;
			ResetLineIndex();
			currentZoomableInstanceIndex = 0;
			currentZoomableInstance = zoomableInstances[currentZoomableInstanceLineIndex][currentZoomableInstanceIndex];
			currentZoomableInstance.OnMouseOver();
		}

		public override void Store()
		{
			// The child count is read before the loop, and each pass stores whatever is child 0 at
			// that moment.
			int childCount = contentGridLayout.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				ReferenceSingleton<PoolHandler>.Instance.StoreObject(contentGridLayout.transform.GetChild(0).gameObject);
			}
		}
	}
}
