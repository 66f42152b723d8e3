/*
 * Fills the first placeholder of the action's raw localized description with the configured
 * starting epic percentage.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ChaoticCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/ChaoticCustomDescription", order = 0)]
    public class ChaoticCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string regularDescription = GetRawLocalizedDescription(battleAction);

            var chaoticAction = battleAction as ChaoticAction;
            // ToString turns the percentage into the plain number that Smart.Format places into
            // {0} of the description.
            var startingEpicAsString = chaoticAction.StartingEpicPercentage.ToString();

            return Smart.Format(regularDescription, startingEpicAsString);
        }
    }
}
