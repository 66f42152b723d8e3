/*
 * Describes an action in two parts: the second purify action's text goes on the first line, then
 * comes a for-each line built from the first purify action's description at the final amount.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = "DazzlingLightCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Austra/" + nameof(DazzlingLightCustomDescription))]
    public class DazzlingLightCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var dazzlingLightAction = battleAction as DazzlingLightAction;
            var purifyActionDescription = dazzlingLightAction.PurifyAction.GetActionDescription(GetFinalAmountWithoutEquation(amountModified));
            purifyActionDescription = purifyActionDescription.RemoveLast(); // Remove the dot at the end
            var forEachDescription = localizationManager.GetLocalizedForEach();
            var rawDescription = GetRawLocalizedDescription(battleAction);
            // In both branches the {1} placeholder, and any space before it, is stripped from the
            // for-each phrase before the purify text fills slot 0. Only when the current language
            // is not Simplified Chinese is the result also wrapped in the in-your-hand phrase.
            if (LanguagesIndexes.IsCurrentLanguageSimplifiedChinese())
                return dazzlingLightAction.SecondPurifyAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified)) + "\n" + Smart.Format(rawDescription, Smart.Format(forEachDescription.Replace(" {1}", "").Replace("{1}", ""), purifyActionDescription));
            else
                return dazzlingLightAction.SecondPurifyAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified)) + "\n" + Smart.Format(localizationManager.GetLocalizedInYourHand(false), Smart.Format(rawDescription, Smart.Format(forEachDescription.Replace(" {1}", "").Replace("{1}", ""), purifyActionDescription)));
        }
    }
}
