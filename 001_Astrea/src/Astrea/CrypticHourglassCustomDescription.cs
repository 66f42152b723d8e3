/*
 * Formats the action's raw localized description with two lowercased sub-descriptions, hourglass
 * mastery and sands of time.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CrypticHourglassCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/CrypticHourglassCustomDescription", order = 0)]
    public class CrypticHourglassCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            CrypticHourglassAction crypticHourglassAction = battleAction as CrypticHourglassAction;
            // Mastery uses the stripped final amount from amountModified, while sands of time use
            // the action's fixed SandsOfTimeAmount, so only the mastery part changes with
            // modifiers.
            string hourglassMasteryDescription = crypticHourglassAction.HourglassMasteryAction.GetActionDescription(GetFinalAmountWithoutEquation(amountModified)).LowercaseFirst();
            string sandOfTimesDescription = crypticHourglassAction.SandsOfTimeAction.GetActionDescription(crypticHourglassAction.SandsOfTimeAmount).LowercaseFirst();

            // The mastery text fills {0} and the sands text fills {1}; LowercaseFirst lets both
            // read as phrases in the middle of a sentence.
            return Smart.Format(GetRawLocalizedDescription(battleAction), hourglassMasteryDescription, sandOfTimesDescription);
        }
    }
}
