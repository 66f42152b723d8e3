/*
 * Rolls a rarity tier by weighted chance from cumulative appearance percentages.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CompanionRarity", menuName = "Data/Battle/Companions/CompanionRarity")]
    public class CompanionRarity : ScriptableObject
    {
        [SerializeField] CompanionRarityTier[] companionRarityTiers;

        public CompanionRarityTier GetCompanionRarityTier()
        {
            // The int overload yields 1 to 100 inclusive. With tiers 60, 30 and 10, a roll of 75
            // passes 60 and stops at 90, so the second tier is returned. It returns null if the
            // percentages sum below the roll.
            int rng = Random.Range(1, 101);
            float tierAppearance = 0;

            for (int i = 0; i < companionRarityTiers.Length; i++)
            {
                tierAppearance += companionRarityTiers[i].AppearancePercentage;
                if (rng <= tierAppearance) return companionRarityTiers[i];
            }

            return null;
        }
    }
}
