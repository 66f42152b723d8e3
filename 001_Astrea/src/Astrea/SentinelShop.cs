/*
 * Sentinel shop asset. It adds a new-sentinel item and a sentinel-upgrade item to the generic
 * shop, and SentinelShopPanel reads both after casting the shop it was given.
 */
using Astrea;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SentinelShop", menuName = "Data/Shop/SentinelShop")]
    public class SentinelShop : GenericShop
    {
        [SerializeField]
        private SentinelShopItem sentinelShopItem;

        [SerializeField]
        private SentinelUpgradeShopItem sentinelUpgradeShopItem;
        
        #region Getters
        public SentinelShopItem SentinelShopItem => sentinelShopItem;
        public SentinelUpgradeShopItem SentinelUpgradeShopItem => sentinelUpgradeShopItem;

        #endregion Getters
    }
}
