/*
 * Spawns each blessing entry of a horizontal set from a pool named after the item prefab and
 * initializes its OmenInstance with that OmenData.
 */
using UnityEngine;

namespace Astrea
{
    public class HorizontalBlessingsSet : SpawnItemHorizontalSet<OmenData>
    {
        protected override GameObject InitializeItem(OmenData itemData, int lineIndex, int elementIndex)
        {
            GameObject itemSelectable = ReferenceSingleton<PoolHandler>.Instance.GetObject(itemInstancePrefab.name, contentGridLayout.transform);
            // A null result is taken to mean no pool exists yet, so one is registered for the
            // prefab and the fetch is tried once more.
            if (itemSelectable == null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(itemInstancePrefab);
                itemSelectable = ReferenceSingleton<PoolHandler>.Instance.GetObject(itemInstancePrefab.name, contentGridLayout.transform);
            }

            itemSelectable.GetComponent<OmenInstance>().Initialize(itemData);
            return itemSelectable;
        }
    }
}
