/*
 * Prices the duplicate-dice shop item from a per-area cost table, plus a step for each duplicate
 * already bought in the run.
 */
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "DuplicateShopItem", menuName = "Data/Shop/DuplicateShopItem", order = 0)]
    public class DuplicateShopItem : ShopItem {
#region Duplicate Die Shop Item

        [Header("Duplicate Die Shop Item")]
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private int[] duplicateCosts;
        [SerializeField] private int costIncreasePerLevel;

#endregion
#region Public

        public int CostIncreasePerLevel { get { return costIncreasePerLevel; } }
#endregion
#region Func

        protected override int GetCostWithModifications() {
            // Area indexes above 2 use slot 2. For example, area 4 with duplicateCosts {20, 30,
            // 40}, two purchases and a step of 5 costs 40 + 2 × 5 = 50.
            return GetCostWithModificationsExternal(mapHandler.CurrentAreaIndex <= 2 ? mapHandler.CurrentAreaIndex : 2) + 
                (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DuplicateDiceShopItemBoughtCounter * costIncreasePerLevel);
        }

        public int GetCostWithModificationsExternal(int index) {
            return duplicateCosts[index];
        }
#endregion
    }
}
