/*
 * Builds a two-line description: first the wrapped action's text placed into the localized
 * end-turn template, then the action's own raw localized text.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CalmCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/CalmCustomDescription", order = 0)]
    public class CalmCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var calmAction = battleAction as CalmAction;
            // The template's {0} slot and any spaces beside it are stripped, and {1} is renumbered
            // to {0}, so only the inner description is needed; e.g. "{0} A {1}" becomes "A {0}".
            // The inner action gets both the stripped amount and the bonus amount.
            var actionDescription = Smart.Format(localizationManager.GetLocalizedEndTurnRemainDiceChantText()
                                   .Replace(" {0} ", "").Replace(" {0}", "").Replace("{0} ", "").Replace("{0}", "").Replace("{1}", "{0}"), 
                                   LanguagesIndexes.RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(calmAction.BattleAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified))));

            return actionDescription + "\n" + GetRawLocalizedDescription(battleAction);
        }
    }
}
