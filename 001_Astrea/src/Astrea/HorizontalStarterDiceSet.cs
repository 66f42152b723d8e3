/*
 * Lays out a row of starter dice taken from the object pool. Each StarterDiceSetsModDiceItem gets
 * a back-reference to this set plus its line and element indices. SetNewZoomable later reads those
 * indices to move the inspection cursor onto a given item.
 */
using UnityEngine.Events;
using UnityEngine;

namespace Astrea
{
    public class HorizontalStarterDiceSet : SpawnItemHorizontalSet<InventoryItem>
    {
        public void SetNewZoomable(DiceItem starterDiceSetsModDiceItem)
        {
            currentZoomableInstanceIndex = starterDiceSetsModDiceItem.ElementIndex;
            currentZoomableInstanceLineIndex = starterDiceSetsModDiceItem.LineIndex;
            currentZoomableInstance = starterDiceSetsModDiceItem;
        }
        protected override GameObject InitializeItem(InventoryItem itemData, int lineIndex, int elementIndex)
        {
            GameObject itemObj = ReferenceSingleton<PoolHandler>.Instance.GetObject(itemInstancePrefab.name, contentGridLayout.transform);
            // The pooled prefab must carry a StarterDiceSetsModDiceItem, because the GetComponent
            // result is used directly.
            itemObj.GetComponent<StarterDiceSetsModDiceItem>().SetDice(this, itemData.dice, itemData.amount, false, lineIndex, elementIndex);
            return itemObj;
        }
    }
}
