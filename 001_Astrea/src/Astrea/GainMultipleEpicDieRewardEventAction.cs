/*
 * Reward event action whose text states how many epic dice are gained, using a localized pattern
 * closed with the locale's dot-at-end format. The int overload lets ElderDicesmithEventAction
 * supply its own count. The string override ignores its ID and uses epicDieAmount.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GainMultipleEpicDieRewardEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/GainMultipleEpicDieRewardEventAction", order = 0)]
    public class GainMultipleEpicDieRewardEventAction : RewardEventAction
    {
        [SerializeField] private int epicDieAmount = default;
        const string gainEpicDieMultipleID = "GainEpicDieMultiple";

        public override string GetEventButtonResultText(string resultTextID)
        {
            return GetEventButtonResultText(epicDieAmount);
        }

        public string GetEventButtonResultText(int epicDieAmountExternal)
        {
            return string.Format(LocalizationManager.Instance.GetLocalizedDotAtTheEndFormat(), UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedString(gainEpicDieMultipleID), epicDieAmountExternal));
        }
    }
}
