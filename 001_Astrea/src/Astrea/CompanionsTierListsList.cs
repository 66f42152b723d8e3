/*
 * A ScriptableObject that groups the per-tier companion lists. It gathers the companions of every
 * tier in a rarity tier, finds a tier's list, or looks up a companion by name across all tiers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CompanionsTierListsList", menuName = "Data/Battle/Companions/CompanionsTierLists Lists")]
    public class CompanionsTierListsList : ScriptableObject
    {
        [Header("Lists")]
        [SerializeField] CompanionsTierList[] companionsLists = default;
        public CompanionsTierList[] CompanionsLists { get { return companionsLists; } }

        /// <summary>
        /// For each tier list, in array order, adds its companions once for every matching tier in
        /// the rarity tier. A tier listed twice in CompanionTiers therefore adds its companions
        /// twice, and no match gives an empty list.
        /// </summary>
        public List<CompanionData> GetCompanionsTierListCompanionDatas(CompanionRarityTier companionRarityTier)
        {
            List<CompanionData> companionDatas = new List<CompanionData>();

            for (int i = 0; i < companionsLists.Length; i++)
            {
                for (int j = 0; j < companionRarityTier.CompanionTiers.Length; j++)
                {
                    if (companionsLists[i].CompanionTier == companionRarityTier.CompanionTiers[j])
                    {
                        companionDatas.AddRange(companionsLists[i].Companions);
                    }
                }
            }

            return companionDatas;
        }

        /// <summary>
        /// Returns the first list whose tier equals the argument, or null.
        /// </summary>
        public CompanionsTierList GetCompanionsTierList(CompanionTier companionTier)
        {
            for (int i = 0; i < companionsLists.Length; i++)
            {
                if (companionsLists[i].CompanionTier == companionTier)
                {
                    return companionsLists[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the tier lists in order and returns the first case-insensitive name match, or
        /// null.
        /// </summary>
        public CompanionData GetCompanionData(string companionName)
        {
            CompanionData companionData = null;

            for (int i = 0; i < companionsLists.Length; i++)
            {
                companionData = companionsLists[i].GetCompanionData(companionName, false);

                if (companionData != null)
                {
                    return companionData;
                }
            }

            return companionData;
        }

        /// <summary>
        /// Runs RemoveNullObjects on each tier list's companions directly.
        /// </summary>
        public void ClearModdedCompanions()
        {
            companionsLists.InteractThroughItems(item =>
            {
                item.Companions.RemoveNullObjects();
            });
        }
    }
}
