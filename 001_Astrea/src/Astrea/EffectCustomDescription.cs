/*
 * Produces the text for a generic effect action. It picks a localization ID from the action's
 * target data, then fills that entry according to special values in amountModified.
 * ReplacePreposition removes the {1} slot and its language-specific connecting words for the
 * infinity and no-value cases.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EffectCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/EffectCustomDescription", order = 0)]
    public class EffectCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string descriptionID = "";
            
            // With target data, its TargetEffectID is the lookup key; without it, the generic
            // AnyEffect key is used and the -4 suffix is never added.
            if(battleAction.TargetData)
            {
                descriptionID = battleAction.TargetData.TargetEffectID;
                
                //Future Latin Languages
                if(amountModified == "-4")
                {
                    // The -4 value selects a variant entry whose ID ends with the
                    // FutureLatinLanguages suffix.
                    descriptionID += "FutureLatinLanguages";
                }
            }
            else
            {
                descriptionID = "AnyEffect";
            }

            string localizedDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(descriptionID);

            // This check runs before the special string comparisons, so every amountModified must
            // parse as an integer or int.Parse throws. Values at or above EffectsValues.INFINITY
            // show localized infinity text in place of the number.
            if(int.Parse(amountModified) >= EffectsValues.INFINITY)
            {
                localizedDescription = Smart.Format(ReplacePreposition(localizedDescription), Smart.Format(localizationManager.GetLocalizedInfinity(), 
                battleAction.GetActionNameForDescription()));
            }
            else if(amountModified == "-1")
            {
                // For -1 the {0} amount slot becomes the localized X, and {1} is renumbered to {0}
                // so the action name fills it; e.g. "{0} {1}" becomes "X {0}".
                localizedDescription = Smart.Format(localizedDescription.Replace("{0}", ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedX()).Replace("{1}", "{0}"),
                                                battleAction.GetActionNameForDescription());
            }
            else if(amountModified == EffectsValues.NO_VALUE_STRING || amountModified == "-4")
            {
                // The {1} slot is removed by ReplacePreposition, and the action name goes into
                // {0}.
                localizedDescription = Smart.Format(ReplacePreposition(localizedDescription), battleAction.GetActionNameForDescription());
            }
            else if(amountModified == "-3")
            {
                // For -3 a literal "{0}" is written into the amount slot, so the returned text
                // still contains {0}, followed by the action name.
                localizedDescription = Smart.Format(localizedDescription, "{0}", battleAction.GetActionNameForDescription());
            }
            else
            {
                // Default case: the amount fills {0} and the action name fills {1}; e.g. "5" shows
                // the entry with 5 and the name.
                localizedDescription = Smart.Format(localizedDescription, amountModified, battleAction.GetActionNameForDescription());
            }

            return localizedDescription;
        }

        /// <summary>
        /// Removes the {1} slot together with the words that connect it in each language: " de {1}"
        /// in Portuguese and Spanish, the non-breaking-space x forms in French, the × forms in
        /// Russian, and the character directly before {1} in Traditional Chinese.
        /// </summary>
        public string ReplacePreposition(string text)
        {
            if(LanguagesIndexes.CurrentLanguageIndex == LanguagesIndexes.PT_BR_INDEX || 
               LanguagesIndexes.CurrentLanguageIndex == LanguagesIndexes.SPANISH_INDEX)
            {
                return text.Replace(" de {1}", "");
            }
            else if(LanguagesIndexes.CurrentLanguageIndex == LanguagesIndexes.FRENCH_INDEX)
            {
                return text.Replace("{1} x\u00A0", "").Replace(" x\u00A0{1}", "");
            }
            else if(LanguagesIndexes.IsCurrentLanguageRussian())
            {
                return text.Replace("{1} ×", "").Replace("{1}\u00A0×", "");
            }
            else if(LanguagesIndexes.IsCurrentLanguageTraditionalChinese())
            {
                return text.Replace("點{1}", "").Replace("個{1}", "");
            }

            // For every other language, a preceding space is removed along with {1} when present;
            // any bare {1} left over is then removed.
            return text.Replace(" {1}", "").Replace("{1}", "");
        }
    }
}
