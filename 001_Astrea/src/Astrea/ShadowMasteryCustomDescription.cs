/*
 * Builds three lines for the shadow-mastery action: the self-doom action's text, a line that gains
 * an additional amount for each item in the raw template, and a for-each purify line. The
 * in-your-hand phrase wraps the raw localized template in both the second and the third line.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = nameof(ShadowMasteryCustomDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Moonie/" + nameof(ShadowMasteryCustomDescription))]
    public class ShadowMasteryCustomDescription : CustomBattleActionDescription
    {
        private const string gainAdditionalEffectForEachID = "GainAdditionalEffectForEach";

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var shadowMasteryAction = battleAction as ShadowMasteryAction;
            // The self-doom line is always described at 1, whatever the card amount.
            string losePlayerEffectActionDescription = shadowMasteryAction.PlayerSelfDoomAction.GetActionDescription(1);

            var rawDescription = GetRawLocalizedDescription(battleAction);

            // Slot 0 gets the final parsed amount, slot 1 the self-doom effect's name, and slot 2
            // the raw template wrapped in the in-your-hand phrase.
            string gainAdditionalEffectForEachDescription = Smart.Format(localizationManager.GetLocalizedString(gainAdditionalEffectForEachID), GetFinalAmountWithoutEquation(amountModified), shadowMasteryAction.PlayerSelfDoomAction.Effect.GetEffectName(), Smart.Format(localizationManager.GetLocalizedInYourHand(true), rawDescription));

            // The purify text uses the action's Multiplier rather than the card amount.
            string purifyActionDescription = shadowMasteryAction.PurifyAction.GetActionDescription(shadowMasteryAction.Multiplier); // Always use multiplier value
            purifyActionDescription = purifyActionDescription.RemoveLast(); // Remove the dot at the end
            var forEachDescription = localizationManager.GetLocalizedForEach();

            // The last line goes through a dot helper that depends on the language, because the
            // purify text had its final character removed.
            return losePlayerEffectActionDescription + "\n" + gainAdditionalEffectForEachDescription + "\n" + LanguagesIndexes.AddDotIfJapaneseOrKoreanOrTraditionalChinese(Smart.Format(forEachDescription, purifyActionDescription, Smart.Format(localizationManager.GetLocalizedInYourHand(true), rawDescription)));
        }
    }
}
