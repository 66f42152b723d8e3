/*
 * Prices a new sentinel from a cost table indexed by the run's companion level reward.
 */
using Astrea;
using Astrea.RunModifiers;
using GalreNia.Variables;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SentinelShopItem", menuName = "Data/Shop/SentinelShopItem")]
    public class SentinelShopItem : ShopItem
    {
        [Header("Sentinel Shop Item")]
        [SerializeField]
        private IntReference companionLevelRewardIntReference;

        [SerializeField]
        private int[] sentinelCosts;

        /// <summary>
        /// The index comes from companionLevelRewardIntReference, so with costs {30, 50, 80} and a
        /// value of 1 the price is 50. A value outside the table throws.
        /// </summary>
        protected override int GetCostWithModifications()
        {
            return GetSentinelCosts()[companionLevelRewardIntReference.Value];
        }

        /// <summary>
        /// Also used by SentinelUpgradeShopItem, so the harsh economy table replaces the prices of
        /// both new sentinels and upgrades.
        /// </summary>
        public int[] GetSentinelCosts()
        {
            if (ReferenceSingleton<RunModifiersManager>.Instance.HarshEconomyRunModifier != null)
            {
                //ignores sale and all other modifiers
                return ReferenceSingleton<RunModifiersManager>.Instance.HarshEconomyRunModifier.SentinelCosts;
            }

            return sentinelCosts;
        }
    }
}
