/*
 * Describes a ChainedChantingAction as the chanting text repeated X times with half of the soul
 * heat for each repeat. A reset-soul-heat line follows when the action's ResetSoulHeat flag is
 * set.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ChainedChantingCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/ChainedChantingCustomDescription", order = 0)]
    public class ChainedChantingCustomDescription : CustomBattleActionDescription
    {
        [SerializeField] private NonNormalChantingCustomDescription nonNormalChantingCustomDescription;
        [SerializeField] private MinimumSoulHeatBasedAction minimumSoulHeatBasedAction;

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // Melissae Chanting X times. for each of them, half of your soul heat
            ChainedChantingAction chainedChantingAction = battleAction as ChainedChantingAction;
            // The chanting text is trimmed with StringExtensions.RemoveLast before it is embedded
            // in the X-times phrase.
            string chantingXTimesHalfSoulHeat = StringExtensions.RemoveLast(nonNormalChantingCustomDescription.GetChantingDescriptionLocalized(battleAction));
            chantingXTimesHalfSoulHeat = localizationManager.GetLocalizedWhereXTimes(chantingXTimesHalfSoulHeat, false, localizationManager.GetLocalizedHalfOfYourSoulHeat(), false);
            // Empty when ResetSoulHeat is false, so the result is then a single line.
            string soulHeatReset = chainedChantingAction.ResetSoulHeat ? "\n" + localizationManager.GetLocalizedResetSoulHeat() : "";

            return chantingXTimesHalfSoulHeat + soulHeatReset;
        }
    }
}
