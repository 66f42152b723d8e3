/*
 * Raises shop prices by serialized percentages. Initialize places three pricing functions, one
 * each for the forge, sentinel and epic shops, in the shared manager, and each of them runs costs
 * through GetPrice. The description fills in the same three percentages.
 */
using GalreNia.ObjectManagement;
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "MeissasCommissionRunModifier", menuName = "Data/RunModifiers/MeissasCommissionRunModifier", order = 0)]
    public class MeissasCommissionRunModifier : RunModifier
    {
        public struct ShopIncreasedPrices
        {
            public int forgeShopIncreasedPrice, sentinelShopIncreasedPrice, epicShopIncreasedPrice;
        }

        [Header("Specifics")]
        [SerializeField] private int forgeShopIncreasePricePercentage;
        [SerializeField] private int sentinelShopIncreasePricePercentage, epicShopIncreasePricePercentage; 
        public override void Initialize()
        {
            // Each lambda reads its percentage field when it is called, not when it is stored.
            ReferenceSingleton<RunModifiersManager>.Instance.ForgeShopShopsAreMoreExpensiveRunModifierAction = (int cost) => { return GetPrice(cost, forgeShopIncreasePricePercentage); };
            ReferenceSingleton<RunModifiersManager>.Instance.SentinelShopShopsAreMoreExpensiveRunModifierAction = (int cost) => { return GetPrice(cost, sentinelShopIncreasePricePercentage); };
            ReferenceSingleton<RunModifiersManager>.Instance.EpicShopShopsAreMoreExpensiveRunModifierAction = (int cost) => { return GetPrice(cost, epicShopIncreasePricePercentage); };
        }
        /// <summary>
        /// Scales the cost by (1 + percent / 100) and rounds down, e.g. cost 33 at 15% gives 37.95,
        /// floored to 37. A zero percentage leaves the cost unchanged.
        /// </summary>
        private int GetPrice(int cost, int shopIncreasePricePercentage)
        {
            return Mathf.FloorToInt(cost * (1 + shopIncreasePricePercentage / 100f));
        }
        /// <summary>
        /// The base description is expected to hold placeholders {0}, {1} and {2} for the forge,
        /// sentinel and epic percentages in that order.
        /// </summary>
        public override string GetLocalizedDescription()
        {
            return string.Format(base.GetLocalizedDescription(), forgeShopIncreasePricePercentage, sentinelShopIncreasePricePercentage, epicShopIncreasePricePercentage);
        }
    }
}
