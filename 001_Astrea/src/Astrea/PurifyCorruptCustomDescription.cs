/*
 * Turns a purify or corrupt action into localized text. A raw description of the amount is chosen
 * and formatted, then inserted into a phrase that names the action's target. Special string values
 * of amountModified can change the key, strip the number, or replace it with a localized X or Y.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PurifyCorruptCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PurifyCorruptCustomDescription", order = 0)]
    public class PurifyCorruptCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // Xn Purify (and Y times)
            string rawLocalizedDescription = "";
            // For "-4" the key takes the FutureLatinLanguages suffix instead of the usual raw
            // description.
            if (amountModified == "-4")
            {
                rawLocalizedDescription = localizationManager.GetLocalizedString(battleAction.BaseBattleActionData.ActionIDDescription + "FutureLatinLanguages");
            }
            else
            {
                rawLocalizedDescription = GetRawLocalizedDescription(battleAction);
            }

            // "-3" and "-4" remove the number placeholder and the wording attached to it, so the
            // text carries no amount.
            if (amountModified == "-3" || amountModified == "-4")
            {
                rawLocalizedDescription = ReplacePreposition(rawLocalizedDescription);
            }
            else if (amountModified == EffectsValues.NO_VALUE_STRING || amountModified == "-1")
            {
                // The empty-value marker or "-1" becomes the localized X; "-5" becomes the
                // localized Y.
                amountModified = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedX();
            }
            else if (amountModified == "-5")
            {
                amountModified = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedY();
            }

            // Only the values that removed the placeholder skip formatting; every other value,
            // including the X or Y letters, fills {0}.
            if (amountModified != "-3" && amountModified != "-4")
            {
                rawLocalizedDescription = Smart.Format(rawLocalizedDescription, amountModified);
            }

            // The target phrase takes the finished amount text as its only argument.
            return Smart.Format(GetTargetCorruptPurifyLocalized(battleAction), rawLocalizedDescription);
        }

        /// <summary>
        /// Deletes the {0} placeholder together with the spacing or word attached to it, which
        /// differs by language index.
        /// </summary>
        private string ReplacePreposition(string text)
        {
            if (LanguagesIndexes.CurrentLanguageIndex == 1 || LanguagesIndexes.CurrentLanguageIndex == 9)
            {
                return text.Replace(" {0} de", "");
            }

            // French needs a nonbreaking space
            if (LanguagesIndexes.CurrentLanguageIndex == 4)
            {
                return text.Replace(" x\u00A0{0}", "");
            }

            // Russian needs a nonbreaking space
            if (LanguagesIndexes.IsCurrentLanguageRussian())
            {
                return text.Replace(" ×{0}", "").Replace("\u00A0×{0}", "");
            }

            // Default case: removes the placeholder along with a preceding space, then any bare
            // placeholder that is left.
            return text.Replace(" {0}", "").Replace("{0}", "");
        }

        /// <summary>
        /// Without TargetData the AnyCP key is used in place of the target's own key.
        /// </summary>
        public string GetTargetCorruptPurifyLocalized(BattleAction battleAction)
        {
            string targetString = "";
            if (battleAction.TargetData)
            {
                targetString = battleAction.TargetData.TargetCorruptPurifyID;
            }
            else
            {
                targetString = "AnyCP";
            }
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(targetString);
        }
    }
}
