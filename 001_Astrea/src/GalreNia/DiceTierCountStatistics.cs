/*
 * Counts dice of one tier: each call adds the pool's current amount of that tier to the count, and
 * the display name fills the localized ID text with the tier label.
 */
using Astrea;
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia
{
    [CreateAssetMenu(fileName = "DiceTierCountStatistics", menuName = "Data/Statistics/StatisticsData/DiceTierCountStatistics")]
    public class DiceTierCountStatistics : CountStatistics
    {
        [Header("Dice Tier Count Statistics")]
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private DiceTier diceTier;

        public override string GetCustomName()
        {
            return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(ID), diceTier.GetLocalizedDiceTierWithDie());
        }

        public void AddAndSaveDiceTier(string characterName)
        {
            // Also adds to the entry saved without a character name.
            AddAndSave(characterName, dicePool.GetDiceAmountFromSpecificTier(diceTier));
        }
    }
}
