/*
 * Fills the localized star shards reward text with the amount string exactly as passed, without
 * stripping any equation from it; the action argument is not read.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = "GainStarShardsCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/" + nameof(GainStarShardsCustomDescription))]
    public class GainStarShardsCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            return Smart.Format(localizationManager.GetLocalizedString("StarShardsReward_D"), amountModified);
        }
    }
}
