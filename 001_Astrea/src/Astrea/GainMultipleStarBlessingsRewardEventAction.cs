/*
 * Reward event action whose result text states the star blessing amount. randomStarBlessing picks
 * the random or the plain localized pattern, which is filled with starBlessingAmount and wrapped
 * in the locale's dot-at-end format. The passed ID is ignored, so callers pass an empty string.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GainMultipleStarBlessingsRewardEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/GainMultipleStarBlessingsRewardEventAction", order = 0)]
    public class GainMultipleStarBlessingsRewardEventAction : RewardEventAction
    {
        [Header("GainMultipleStarBlessingsRewardEventAction")]
        [SerializeField] private int starBlessingAmount = default;
        [SerializeField] private bool randomStarBlessing = default;

        private const string gainStarBlessingMultipleID = "GainStarBlessingMultiple";
        private const string gainStarBlessingMultipleRandomID = "GainStarBlessingMultipleRandom";

        public override string GetEventButtonResultText(string resultTextID)
        {
            return string.Format(LocalizationManager.Instance.GetLocalizedDotAtTheEndFormat(), UnityEngine.Localization.SmartFormat.Smart.Format(randomStarBlessing ? GetLocalizedString(gainStarBlessingMultipleRandomID) : GetLocalizedString(gainStarBlessingMultipleID), starBlessingAmount));
        }
    }
}
