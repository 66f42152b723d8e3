/*
 * Extends the purify/corrupt multiplier description by putting the second purify action's text
 * before it. When IsCurrentLanguageKanji is true, the localized entry is split into two lines: the
 * first line serves as the raw description, and the second is appended after the base text.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ClarityWhirlwindCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Austra/ClarityWhirlwindCustomDescription", order = 0)]
    public class ClarityWhirlwindCustomDescription : PurifyCorruptWithMultiplierCustomDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var clarityWhirlwindAction = (battleAction as ClarityWhirlwindAction);
            string secondActionDescription = clarityWhirlwindAction.SecondPurifyAction.GetActionDescription(GetFinalAmountWithoutEquation(amountModified)) + "\n";

            // Despite its name, firstActionDescription holds the second purify line followed by
            // the base class text, in that order.
            string firstActionDescription = secondActionDescription + base.GetActionDescription(amountModified, battleAction);

            if(LanguagesIndexes.IsCurrentLanguageKanji())
            {
                // Index 1 needs the localized entry to contain at least one newline in these
                // languages; its second line ends up last in the result.
                firstActionDescription += "\n" + localizationManager.GetLocalizedString(battleAction.BaseBattleActionData.ActionIDDescription).Split('\n')[1];
            }

            return firstActionDescription;
        }

        protected override string GetRawLocalizedDescription(BattleAction battleAction)
        {
            string result = localizationManager.GetLocalizedString(battleAction.BaseBattleActionData.ActionIDDescription);

            if(LanguagesIndexes.IsCurrentLanguageKanji())
            {
                // Keeps only the first line; GetActionDescription appends the second line
                // separately.
                result = result.Split('\n')[0];
            }
            
            return result;
        }
    }
}
