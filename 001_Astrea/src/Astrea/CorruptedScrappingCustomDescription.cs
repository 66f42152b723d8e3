/*
 * Describes a corrupted-scrapping action in two lines. The first is a fixed "break" string, and
 * the second is a "for each" sentence.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "CorruptedScrappingCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Enemy/CorruptedScrappingCustomDescription", order = 0)]
    public class CorruptedScrappingCustomDescription : CustomBattleActionDescription
    {
        private const string breakCorruptedAssistantID = "BreakCorruptedAssistant";
        private const string pointOfCorruptionCorruptedAssistantID = "PointOfCorruptionCorruptedAssistant";
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            CorruptedScrappingAction action = (battleAction as CorruptedScrappingAction);
            // The localized "for each" template receives the inner action's text and the
            // point-of-corruption text as its two arguments.
            string scrappingDescription = localizationManager.GetLocalizedForEach();

            // The inner action is described with the final amount, meaning the part before any
            // "(". Its text then goes through
            // RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese.
            scrappingDescription = Smart.Format(scrappingDescription, LanguagesIndexes.RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(action.BattleAction.GetActionDescription(GetFinalAmountWithoutEquation(amountModified))), localizationManager.GetLocalizedString(pointOfCorruptionCorruptedAssistantID));
            // The break text always comes first, followed by a newline and then the scrapping
            // sentence.
            return localizationManager.GetLocalizedString(breakCorruptedAssistantID) + "\n" + scrappingDescription;
        }
    }
}
