/*
 * Builds shop button descriptions that add a minimum star-shards cost line under the localized
 * text. The cost comes from shopItem, except in a forge shop before any destroy-dice purchase this
 * run, where destroyDieShopItem's RawCost is used. The number is tinted when the player cannot
 * afford it. GetMinimumStarShardsCostLocalizedDescription is public so other description data can
 * reuse the same text and tint.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EpicForgeShopCustomButtonDescriptionData",
        menuName = "Data/UIDescriptionData/EpicForgeShopCustomButtonDescriptionData", order = 0)]
    public class EpicForgeShopCustomButtonDescriptionData : CustomButtonDescriptionData
    {
        private const string minimumStarShardsCostID = "MinimunStarShards";

        [SerializeField] private ShopItem shopItem;
        [SerializeField] private TintWordHandler tintWordHandler;

        [SerializeField] private bool forgeShop;

        [SerializeField] [ShowIf("forgeShop")]
        private DestroyDieShopItem destroyDieShopItem;

        public override string GetLocalizedDescription(string id)
        {
            int cost = 0;
            if (forgeShop)
            {
                // A counter of 0 means no destroy-dice item has been bought this run, so the raw
                // price is shown. After the first purchase, shopItem.GetCost() supplies the cost.
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DestroyDiceShopItemBoughtCounter == 0)
                {
                    cost = destroyDieShopItem.RawCost;
                }
                else
                {
                    cost = shopItem.GetCost();
                }
            }
            else
            {
                cost = shopItem.GetCost();
            }

            return GetMinimumStarShardsCostLocalizedDescription(id, cost);
        }

        public string GetMinimumStarShardsCostLocalizedDescription(string id, int cost)
        {
            string texToWrite = cost.ToString();
            // Example: a cost of 120 with CurrentGold 80 gives the tinted number; with 120 or more
            // gold it stays plain.
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentGold < cost)
            {
                texToWrite = tintWordHandler.GetTintedCorruptionColorDescription(texToWrite, texToWrite);
            }

            // The result is the localized id text, a newline, then the MinimunStarShards template
            // formatted with the possibly tinted cost.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id) + "\n" +
                   Smart.Format(
                       ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(
                           minimumStarShardsCostID), texToWrite);
        }
    }
}
