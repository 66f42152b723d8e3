/*
 * Builds the tooltip text for an area purify action aimed at units that carry a given effect. An
 * optional line about applying the effect comes first. The primary purify text follows, set into
 * the localized "for each" template together with a sentence naming the effect. A second line
 * comes last: either the action's raw localized text or the secondary purify set into the same
 * template. Every piece is localized through the inherited localizationManager and joined with
 * SmartFormat.
 */
using Astrea.BattleActions;
using EasyLocalization;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AreaPurifyEffectBasedCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/AreaPurifyEffectBasedCustomDescription", order = 0)]
    public class AreaPurifyEffectBasedCustomDescription : CustomBattleActionDescription
    {
        private const string effectTheyHaveID = "EffectTheyHave";
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // The action passed in must be an AreaPurifyEffectBasedAction; with any other type the
            // as cast gives null and the first member access below throws.
            AreaPurifyEffectBasedAction targetEffectAction = battleAction as AreaPurifyEffectBasedAction;

            string effectActionDescription = "";
            if (targetEffectAction.ApplyEffectBeforePurify)
            {
                // The trailing newline keeps the effect text on its own line above the purify
                // text.
                effectActionDescription = targetEffectAction.EffectAction.GetActionDescription(targetEffectAction.EffectAmount) + "\n";
            }

            string theyHaveThisEffectDescription = Smart.Format(localizationManager.GetLocalizedString(effectTheyHaveID), targetEffectAction.Effect.GetEffectName());

            string purifiedDescription = "";

            // Both the base amount and the bonus amount come from the same amountModified string.
            purifiedDescription = targetEffectAction.PurifyAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified));

            purifiedDescription = LanguagesIndexes.RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(purifiedDescription);

            string forEach = localizationManager.GetLocalizedForEach();

            string secondaryPurifiedDescription = "";

            // With CleansingConflagration set, the second line is the action's own raw localized
            // description instead of a secondary purify sentence.
            if (targetEffectAction.CleansingConflagration)
            {
                secondaryPurifiedDescription = GetRawLocalizedDescription(battleAction);
            }
            else
            {
                string secondaryTheyHaveThisEffectDescription = Smart.Format(localizationManager.GetLocalizedString(effectTheyHaveID), targetEffectAction.Effect.GetEffectName());

                string secondaryDescription = "";
                secondaryDescription = targetEffectAction.SecondaryPurifyAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified));

                secondaryDescription = LanguagesIndexes.RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(secondaryDescription);
                // Unlike the primary line, the second placeholder here is filled by
                // GetLocalizedEffectSentinelsHaveFormatted for the effect rather than by the
                // effect-name sentence.
                secondaryPurifiedDescription = Smart.Format(forEach, secondaryDescription, localizationManager.GetLocalizedEffectSentinelsHaveFormatted(targetEffectAction.Effect));
            }


            return effectActionDescription + Smart.Format(forEach, purifiedDescription, theyHaveThisEffectDescription) + "\n" + secondaryPurifiedDescription;
        }
    }
}
