/*
 * ScriptableObject for one shop entry: its reward, base cost, one-use flag and the shop whose
 * pricing applies. GetCost first takes GetCostWithModifications, which subclasses may override and
 * which returns the base cost here. It then passes that value to
 * GetCostWithDiscountsAndPriceIncreaseCheck, which applies the run-modifier price increase for the
 * matching shop and then that shop's discount. CheckCondition is overridable and returns true
 * here.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShopItem", menuName = "Data/Shop/ShopItem", order = 0)]
    public class ShopItem : ScriptableObject
    {
        [Header("Info")]
        [SerializeField] private Reward reward;
        /// <summary>
        /// Protected so subclasses can build their own modified cost; RawCost exposes it without
        /// increases or discounts.
        /// </summary>
        [SerializeField] protected int cost;
        [SerializeField] private bool oneUseOnly;
        [Header("Meissa and Saiph Gift")]
        [SerializeField] private bool meissaGift;
        [SerializeField] private bool saiphGift;

        public Reward Reward
        {
            get
            {
                return reward;
            }
        }

        public int RawCost
        {
            get
            {
                return cost;
            }
        }

        public bool OneUseOnly => oneUseOnly;

        private bool meissaOrSaiphGift => meissaGift || saiphGift;

        public virtual int GetCost()
        {
            return GetCostWithDiscountsAndPriceIncreaseCheck(GetCostWithModifications());
        }

        protected virtual int GetCostWithModifications()
        {
            return cost;
        }

        /// <summary>
        /// The Meissa flag is checked first, so an item with both flags set is priced as a Meissa
        /// gift. The increase is applied before the discount and the result is floored. For
        /// example, with an increased cost of 95 and a discount factor of 0.5, the price is 47.
        /// </summary>
        protected int GetCostWithDiscountsAndPriceIncreaseCheck(int cost)
        {
            // The order of each method is important
            if (meissaGift)
            {
                cost = ReferenceSingleton<RunModifiers.RunModifiersManager>.Instance.GetForgeShopShopsAreMoreExpensiveRunModifierModifiedCost(cost); // price increase first
                return GetCostWithMeissaDiscount(cost);
            }
            else if (saiphGift)
            {
                cost = ReferenceSingleton<RunModifiers.RunModifiersManager>.Instance.GetSentinelShopShopsAreMoreExpensiveRunModifierModifiedCost(cost); // price increase first
                return GetCostWithSaiphDiscount(cost);
            }
            else
            {
                cost = ReferenceSingleton<RunModifiers.RunModifiersManager>.Instance.GetEpicShopShopsAreMoreExpensiveRunModifierModifiedCost(cost); // price increase first
                return cost;  // epic shop doesnt have any discount
            }
        }

        protected int GetCostWithMeissaDiscount(int cost)
        {
            // The discount amount acts as a multiplier on the cost. FloorToInt rounds down, so
            // fractional gold is dropped.
            return Mathf.FloorToInt(cost * ReferenceSingleton<MiscOmensHandler>.Instance.GetMeissasDiscountAmount());
        }

        protected int GetCostWithSaiphDiscount(int cost)
        {
            return Mathf.FloorToInt(cost * ReferenceSingleton<MiscOmensHandler>.Instance.GetSaiphsDiscountAmount());
        }

        public virtual bool CheckCondition()
        {
            return true;
        }
    }
}
