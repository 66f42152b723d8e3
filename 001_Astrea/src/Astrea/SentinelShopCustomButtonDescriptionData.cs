/*
 * Shows the cheapest star-shards price among two options: buying a sentinel, or upgrading any
 * current companion to its next level. The text and affordability tint come from
 * EpicForgeShopCustomButtonDescriptionData.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SentinelShopCustomButtonDescriptionData", menuName = "Data/UIDescriptionData/SentinelShopCustomButtonDescriptionData", order = 0)]
    public class SentinelShopCustomButtonDescriptionData : CustomButtonDescriptionData
    {
        [SerializeField] SentinelShopItem sentinelShopItem;
        [SerializeField] SentinelUpgradeShopItem sentinelUpgradeShopItem;
        [SerializeField] CurrentCompanions currentCompanions;

        [SerializeField] EpicForgeShopCustomButtonDescriptionData epicForgeShopCustomButtonDescriptionData;

        public override string GetLocalizedDescription(string id)
        {
            // Starting ceiling for the upgrade minimum. With no companions, the result is the
            // lower of sentinelShopItem.GetCost() and this value.
            int upgradeSentinelMinimumStarShardsCost = 100000;

            int cost;
            for (int i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
            {
                // Each companion is priced at its next level. For example, companions at levels 1
                // and 3 query GetCost(2) and GetCost(4), and the lower of the two is kept.
                cost = sentinelUpgradeShopItem.GetCost(currentCompanions.RuntimeCompanions[i].CompanionLevel + 1);
                if (cost < upgradeSentinelMinimumStarShardsCost)
                {
                    upgradeSentinelMinimumStarShardsCost = cost;
                }
            }

            int minimumStarShardsCost = Mathf.Min(sentinelShopItem.GetCost(), upgradeSentinelMinimumStarShardsCost);
            return epicForgeShopCustomButtonDescriptionData.GetMinimumStarShardsCostLocalizedDescription(id,
                minimumStarShardsCost);
        }
    }
}
