/*
 * Builds a repeated purify or corrupt line for LightningAction. A localized purify or corrupt
 * phrase is filled with the action's modified amount and nested into the target wording from the
 * linked PurifyCorruptCustomDescription. The result is wrapped in an X-times sentence whose X is
 * the base amount.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "LightningCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/LightningCustomDescription", order = 0)]
    public class LightningCustomDescription : CustomBattleActionDescription
    {
        [SerializeField] private PurifyCorruptCustomDescription purifyCorruptCustomDescription;
        [SerializeField] private bool purify;
        /// <summary>
        /// When this is set and the current language counts as Latin, the key gets a suffix: for
        /// example, Purify_D becomes Purify_DFutureLatinLanguages.
        /// </summary>
        [SerializeField] private bool checkForLatinLanguage;

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            LightningAction lightningAction = battleAction as LightningAction;

            string descriptionKeyID = purify ? "Purify_D" : "Corrupt_D";

            if (checkForLatinLanguage && LanguagesIndexes.IsCurrentLanguageLatinLanguage())
                descriptionKeyID += "FutureLatinLanguages";

            string localizedDescription = localizationManager.GetLocalizedString(descriptionKeyID);


            localizedDescription = Smart.Format(purifyCorruptCustomDescription.GetTargetCorruptPurifyLocalized(battleAction).RemoveLast(), Smart.Format(localizedDescription, lightningAction.CorruptPurifyAmountWithModifier));

            string additionalNotInfo = "";

            // Only a SharkRushAction gets a second line, the localized note from
            // GetLocalizedCorruptionNotIncreasedByCorruptionModifier. For every other action the
            // suffix stays empty.
            if (battleAction is SharkRushAction)
                additionalNotInfo = "\n" + localizationManager.GetLocalizedCorruptionNotIncreasedByCorruptionModifier();

            return localizationManager.GetLocalizedXTimesFormatted(localizedDescription, GetAmountWithoutEquation(amountModified), "") + additionalNotInfo;
        }
    }
}
