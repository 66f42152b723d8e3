/*
 * Reuses the multiplier purify/corrupt description but makes soul heat the counted thing, taking
 * the multiplier key from the linked SoulHeatBasedCustomDescription asset.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ScorchingSandsCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/ScorchingSandsCustomDescription", order = 0)]
    public class ScorchingSandsCustomDescription : PurifyCorruptWithMultiplierCustomDescription
    {
        [SerializeField] private SoulHeatBasedCustomDescription soulHeatBasedCustomDescription;

        protected override string GetRawLocalizedDescription(BattleAction battleAction)
        {
            // The soul-heat text takes no arguments here.
            return localizationManager.GetLocalizedString(soulHeatBasedCustomDescription.SoulHeatBasedActionMultiplierID);
        }
    }
}
