/*
 * Prices a companion upgrade from the same cost table as new sentinels, and offers it only while
 * an owned companion is below level 4.
 */
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SentinelUpgradeShopItem", menuName = "Data/Shop/SentinelUpgradeShopItem")]
    public class SentinelUpgradeShopItem : ShopItem
    {
        [Header("Sentinel Upgrade Shop Item")]
        [SerializeField]
        private CurrentCompanions currentCompanions;

        [SerializeField]
        private SentinelShopItem sentinelShopItem;

        /// <summary>
        /// Levels above 4 are clamped, so level 6 reads entry 4 and the table needs at least five
        /// entries. The raw price then goes through discounts and price increases.
        /// </summary>
        public int GetCost(int companionLevel)
        {
            if (companionLevel > 4)
            {
                companionLevel = 4;
            }

            return GetCostWithDiscountsAndPriceIncreaseCheck(sentinelShopItem.GetSentinelCosts()[companionLevel]);
        }
        
        /// <summary>
        /// Returns false with no companions. The lowest level starts at 4 and only goes down, so
        /// the result is true exactly when some companion is below 4; levels {4, 2} give true.
        /// </summary>
        public override bool CheckCondition()
        {
            var runtimeCompanions = currentCompanions.RuntimeCompanions;

            if (runtimeCompanions.Count == 0)
            {
                return false;
            }
            
            //go to the lowest level runtime companion and check if it's level 4
            var lowestLevelCompanion = 4;

            for (var i = 0; i < runtimeCompanions.Count; i++)
            {
                var runtimeCompanion = runtimeCompanions[i];
                if (runtimeCompanion.CompanionLevel < lowestLevelCompanion)
                {
                    lowestLevelCompanion = runtimeCompanion.CompanionLevel;
                }
            }

            if (lowestLevelCompanion == 4)
            {
                return false;
            }

            return true;
        }
    }
}
