/*
 * Builds the description for a reduction action. The main line comes from the raw localized text,
 * and a second line describes purification per unit of corruption decreased. The second line's
 * wording depends on whether the action also targets enemies and companions.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "ReductionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/ReductionCustomDescription")]
    public class ReductionCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var reductionAction = battleAction as ReductionAction;

            string purifyDescription = "";

            string reduceActionDescription = localizationManager.GetLocalizedString("AmountOfCorruptionDecreased");

            // In the enemies-and-companions case, the "owner of the die" string is formatted with
            // PurificationMultiplier. Otherwise the linked PurifyAction's own description is built
            // from that multiplier.
            if (reductionAction.UseOnEnemiesAndCompanions)
            {
                string companionReductionDescription = Smart.Format(localizationManager.GetLocalizedString("DealXPurificationOwnerOfTheDie"), reductionAction.PurificationMultiplier);

                // In both branches, {0} of the for-each template is the purification text and {1}
                // is the localized "AmountOfCorruptionDecreased" string.
                purifyDescription = "\n" + Smart.Format(localizationManager.GetLocalizedForEach(),
                    companionReductionDescription,
                    reduceActionDescription);
            }
            else
            {
                purifyDescription = "\n" + Smart.Format(localizationManager.GetLocalizedForEach(),
                    reductionAction.PurifyAction.GetActionDescription(
                        reductionAction.PurificationMultiplier).UppercaseFirst().RemoveLastIfDotOrCommaAndIfNotJapaneseNorKoreanNorTraditionalChinese(),
                    reduceActionDescription);
            }

            // When there is no modified amount, FinalValue fills {0}. Otherwise the final amount
            // parsed from amountModified fills {0} and FinalValue moves to {1}. The localized text
            // must match that argument order.
            if (amountModified == EffectsValues.NO_VALUE_STRING)
            {
                return Smart.Format(GetRawLocalizedDescription(battleAction), reductionAction.FinalValue) + purifyDescription;
            }
            else
            {
                return Smart.Format(GetRawLocalizedDescription(battleAction), GetFinalAmountWithoutEquation(amountModified), reductionAction.FinalValue) + purifyDescription;
            }
        }
    }
}
