/*
 * Builds a three-line description for a scrapping variant: the break-a-sentinel line, an "if you
 * do … for each …" line, and the localized note about restoring effects on the next repair. It
 * reuses the getters of CompanionScrappingCustomDescription.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EnduringScrappingCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Hevelius/EnduringScrappingCustomDescription")]
    public class EnduringScrappingCustomDescription : CompanionScrappingCustomDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var companionScrappingAction = battleAction as CompanionScrappingAction;
            // Unlike the parent, LowercaseFirst is always applied here, followed by RemoveLast.
            // That happens before the text is nested inside the for-each template.
            string ifYouDoActionDescription =
                companionScrappingAction.BattleAction.GetActionDescription(
                    GetAmountWithoutEquation(amountModified),
                    GetBonusAmountWithoutEquation(amountModified)
                ).LowercaseFirst().RemoveLast();

            // In the for-each template, {0} is the inner action text and {1} is this action's own
            // raw localized description.
            string forEach = Smart.Format(localizationManager.GetLocalizedForEach(), ifYouDoActionDescription,
                    GetRawLocalizedDescription(battleAction));

            // The for-each sentence is wrapped in the "if you do" template before
            // AddDotIfJapaneseOrKoreanOrTraditionalChinese runs. The dot step therefore sees the
            // complete sentence.
            return GetBreakASentinelLocalizedString() + "\n" +
                (Smart.Format(GetIfYouDoLocalizedString(), forEach)).AddDotIfJapaneseOrKoreanOrTraditionalChinese() + "\n" +
                localizationManager.GetLocalizedString("NextTimeSentinelRepairedRestorePreviousEffects");
        }
    }
}
