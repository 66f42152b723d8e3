/*
 * Prices the destroy-die shop item so it grows with each purchase in the run. The price is the
 * base cost plus the run's destroy purchase counter times a per-purchase step. The step comes from
 * the harsh economy run modifier when one is active, and from this asset otherwise.
 */
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "DestroyDieShopItem", menuName = "Data/Shop/DestroyDieShopItem", order = 0)]
    public class DestroyDieShopItem : ShopItem {
#region Destroy Die Shop Item

        [Header("Destroy Die Shop Item")]
        [SerializeField] private int costIncreasePerLevel;

#endregion
#region Func

        protected override int GetCostWithModifications() {
            // Example: cost 10, counter 3 and step 5 give 10 + 3 × 5 = 25.
            return this.cost + (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DestroyDiceShopItemBoughtCounter * GetCurrentDifficultyLevelDestroyCostIncreaseCost());
        }

        public int GetCurrentDifficultyLevelDestroyCostIncreaseCost() {
            if(ReferenceSingleton<RunModifiers.RunModifiersManager>.Instance.HarshEconomyRunModifier != null) {
                return ReferenceSingleton<RunModifiers.RunModifiersManager>.Instance.HarshEconomyRunModifier.DestroyCostIncreasePerLevel;
            }
            return this.costIncreasePerLevel;
        }

#endregion
    }
}
