/*
 * Describes purify actions that count an effect you have and can spend that effect afterwards. An
 * optional gain-effect line comes first. For Japanese, Chinese or Korean with SpendEffect, the
 * whole sentence is built here from one localized pattern. In every other case the multiplier base
 * class builds it, using this class's raw description.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PurifyEffectAmountCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/PurifyEffectAmountCustomDescription", order = 0)]
    public class PurifyEffectAmountCustomDescription : PurifyCorruptWithMultiplierCustomDescription
    {
        /// <summary>
        /// Key of a pattern that takes the effect name and then-decrease wording; both the
        /// language-specific path and the raw description use it.
        /// </summary>
        private const string effectYouHaveThenDecreaseEffectID = "EffectYouHaveThenDecreaseEffect";

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            PurifyEffectAmountAction purifyEffectAmountAction = battleAction as PurifyEffectAmountAction;
            string gainEffectActionDescription = "";
            if (purifyEffectAmountAction.GainEffect)
            {
                gainEffectActionDescription = purifyEffectAmountAction.GainEffectAction.GetActionDescription(purifyEffectAmountAction.GainEffectAmount) + "\n";
            }

            // Only SpendEffect actions can take the language-specific path; all others fall
            // through to the base class.
            if(purifyEffectAmountAction.SpendEffect)
            {
                // We can't access to Localized Description to get it in Japanese Chinese or Korean
                if (LanguagesIndexes.IsCurrentLanguageJapanese() || LanguagesIndexes.IsCurrentLanguageSimplifiedChinese() || 
                    LanguagesIndexes.IsCurrentLanguageTraditionalChinese() || LanguagesIndexes.IsCurrentLanguageKorean())
                {
                    string purifyMultiplier = GetPurifyMultiplierString(amountModified, purifyEffectAmountAction);
                    // Gets the purify amount the same way the base class does without a base
                    // amount, then trims the text with RemoveLast.
                    string baseDescription = StringExtensions.RemoveLast(purifyEffectAmountAction.PurifyCorruptAction.GetActionDescription(GetAmountWithoutEquation(purifyMultiplier), GetBonusAmountWithoutEquation(purifyMultiplier)));
                    // Arguments go in this order: effect name, purify text, then-decrease phrase.
                    return gainEffectActionDescription + Smart.Format(localizationManager.GetLocalizedString(effectYouHaveThenDecreaseEffectID), 
                        purifyEffectAmountAction.Effect.GetEffectName(), baseDescription, ThenDecreaseEffect(purifyEffectAmountAction));
                }
            }

            // The gain-effect line is also put in front of the base class result.
            return gainEffectActionDescription + base.GetActionDescription(amountModified, battleAction);
        }

        protected override string GetRawLocalizedDescription(BattleAction battleAction)
        {
            PurifyEffectAmountAction purifyEffectAmountAction = battleAction as PurifyEffectAmountAction;
            // Here the pattern's second argument is the then-decrease phrase, whereas the
            // language-specific path passes the purify text in that position.
            return Smart.Format(purifyEffectAmountAction.SpendEffect ? localizationManager.GetLocalizedString(effectYouHaveThenDecreaseEffectID) :
                localizationManager.GetLocalizedEffectYouHave(), purifyEffectAmountAction.Effect.GetEffectName(), ThenDecreaseEffect(purifyEffectAmountAction));
        }

        /// <summary>
        /// Builds the decrease phrase from the action's Effect and SpendEffectAmount.
        /// </summary>
        private string ThenDecreaseEffect(PurifyEffectAmountAction purifyEffectAmountAction)
        {
            return localizationManager.GetLocalizedThenDecreaseEffect(purifyEffectAmountAction.Effect, purifyEffectAmountAction.SpendEffectAmount, false);
        }
    }
}
