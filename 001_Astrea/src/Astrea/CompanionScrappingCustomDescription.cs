/*
 * Builds the text for a companion scrapping action. The text has two lines: the localized
 * "BreakASentinel" string, then the "if you do" template filled with the description of the
 * wrapped action. The two protected getters are shared with subclasses that build longer texts.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CompanionScrappingCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Hevelius/CompanionScrappingCustomDescription")]
    public class CompanionScrappingCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // battleAction must be a CompanionScrappingAction. Otherwise the as-cast yields null
            // and the next member access throws a NullReferenceException.
            var companionScrappingAction = battleAction as CompanionScrappingAction;
            // The inner action gets the base and bonus amounts split out of amountModified, not
            // the raw string.
            string ifYouDoActionDescription =
                companionScrappingAction.BattleAction.GetActionDescription(
                    GetAmountWithoutEquation(amountModified),
                    GetBonusAmountWithoutEquation(amountModified)
                );

            // LowercaseFirst is applied only when EnergizedScrapping is false. The energized case
            // keeps the inner text's casing as it comes back.
            if (!companionScrappingAction.EnergizedScrapping)
            {
                ifYouDoActionDescription = ifYouDoActionDescription.LowercaseFirst();
            }

            // SmartFormat puts the inner description into placeholder {0} of the "if you do"
            // template.
            return GetBreakASentinelLocalizedString() + "\n" +
                Smart.Format(GetIfYouDoLocalizedString(), ifYouDoActionDescription);
        }

        protected string GetBreakASentinelLocalizedString()
        {
            return localizationManager.GetLocalizedString("BreakASentinel");
        }

        protected string GetIfYouDoLocalizedString()
        {
            return localizationManager.GetLocalizedIfYouDo();
        }
    }
}
