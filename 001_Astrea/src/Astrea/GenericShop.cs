/*
 * A shop reward asset. Granting it first spawns scenery props from the pool. After a delay, which
 * is skipped when reward animations are disabled, it pulls the shop panel from the pool and passes
 * itself in. The panel then reads the random items and their count through the getters.
 */
using System.Collections;
using GalreNia;
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GenericShop", menuName = "Data/Shop/GenericShop")]
    public class GenericShop : Reward
    {
        /// <summary>
        /// Delays are in seconds; the longer one is used while the map handler reports
        /// IsOnAstreasHeart.
        /// </summary>
        private const float openShopDelay = 4.8f;
        private const float openShopDelayLevel4 = 5.1f;
        #region SerializedFields

        [Header("Shop Items")]
        [SerializeField]
        private ShopItem[] randomShopItems;

        [SerializeField]
        private int randomShopItemsAmount;

        [Header("Shop Prefab")]
        [SerializeField]
        private GameObject genericShopPrefab;
        
        [SerializeField]
        private VoidEvent OnOpenShopPanel;
        [SerializeField]
        private GameObject shopScenarioPropsPrefab;
        [SerializeField]
        private Sprite shopScenarioPropsSprite;

        [Header("Assets")]
        [SerializeField]
        private MapHandler mapHandler;

        #endregion SerializedFields

        #region Getters

        public ShopItem[] RandomShopItems => randomShopItems;
        public int RandomShopItemsAmount => randomShopItemsAmount;

        #endregion Getters

        #region RewardMethods

        public override void GetReward()
        {
            // The coroutine is run by the shared CoroutineHandler, not by this asset.
            ReferenceSingleton<CoroutineHandler>.Instance.Run(SpawnShopCoroutine());
        }

        private IEnumerator SpawnShopCoroutine()
        {
            // Both the props and the panel are fetched from the pool by prefab name, so pool
            // entries must exist under those names. The props are initialized with their sprite
            // before the wait.
            ReferenceSingleton<PoolHandler>.Instance.GetObject(shopScenarioPropsPrefab.name).GetComponent<ShopScenarioProps>().Initialize(shopScenarioPropsSprite);
            if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                yield return new WaitForSeconds(mapHandler.IsOnAstreasHeart ? openShopDelayLevel4 : openShopDelay);
            }
            // The panel receives this asset itself, so a derived shop such as SentinelShop reaches
            // the panel with its extra data.
            ReferenceSingleton<PoolHandler>.Instance.GetObject(genericShopPrefab.name).GetComponent<ShopPanel>().Initialize(this);
        }

        #endregion RewardMethods
    }
}
