/*
 * Describes a repair that triggers another action. The first line is the single-sentinel or
 * all-sentinels repair string. The second line fills the "if you do" template with either a direct
 * localized text or the wrapped action's description. An optional line about restoring previous
 * effects is added at the end.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RepairWithActionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Hevelius/RepairWithActionCustomDescription")]
    public class RepairWithActionCustomDescription : RepairCustomDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // battleAction must be a RepairWithActionAction; any other type makes the cast null,
            // and the first flag read throws.
            var repairWithActionAction = battleAction as RepairWithActionAction;
            string ifYouDoActionDescription = "";
        
            string sentinelRepair = "";
            string repairEffect = "";

            // repairEffect carries its own leading newline, so it adds nothing to the output when
            // the flag is false.
            if (repairWithActionAction.RestorePreviousEffects)
            {
                repairEffect = "\n" + localizationManager.GetLocalizedString("RepairRestorePreviousEffects");
            }

            if (repairWithActionAction.AllSentinels)
            {
                sentinelRepair = GetRepairAllSentinelsLocalizedString();
            }
            else
            {
                sentinelRepair = GetRepairASentinelLocalizedString();
            }

            // The direct branch looks up a string keyed by this action's data ID and fills it only
            // with the final amount. The other branch gives the wrapped action the base and bonus
            // amounts and then applies LowercaseFirst.
            if (repairWithActionAction.UseDirectDescription)
            {
                ifYouDoActionDescription = Smart.Format(localizationManager.GetLocalizedString(battleAction.BaseBattleActionData.GetActionID()), GetFinalAmountWithoutEquation(amountModified));
            }
            else
            {
                ifYouDoActionDescription = repairWithActionAction.BattleAction.GetActionDescription(
                        GetAmountWithoutEquation(amountModified),
                        GetBonusAmountWithoutEquation(amountModified)
                    ).LowercaseFirst();
            }

            // The output has two lines, plus a third when RestorePreviousEffects is set.
            return sentinelRepair + "\n" +
                Smart.Format(GetIfYouDoLocalizedString(), ifYouDoActionDescription) + repairEffect;
        }
    }
}
