/*
 * Builds two lines for a timeless action. The first is the localized timeless text filled with the
 * final amount; the second is the localized "if you do" sentence wrapping the second action's
 * description.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "TimelessCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/TimelessCustomDescription", order = 0)]
    public class TimelessCustomDescription : CustomBattleActionDescription
    {
        private const string timelessID = "Timeless_D";
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string timelessCustomDescription = Smart.Format(localizationManager.GetLocalizedString(timelessID), GetFinalAmountWithoutEquation(amountModified));

            string actionDescription = "";
            TimelessAction timelessAction = battleAction as TimelessAction;
            // The second action's text starts lowercase because it continues the "if you do"
            // sentence; battleAction must be a TimelessAction, or timelessAction is null and this
            // line throws.
            actionDescription = Smart.Format(localizationManager.GetLocalizedIfYouDo(), timelessAction.SecondAction.GetActionDescription(timelessAction.SecondActionValue).LowercaseFirst());
            return timelessCustomDescription + "\n" + actionDescription;
        }
    }
}
