/*
 * Describes purify or corrupt actions that scale with a multiplier. The multiplier text is either
 * amountModified or a fixed value from the action, and subclasses change what is counted by
 * overriding GetRawLocalizedDescription. With a base amount, the text is the base purify line plus
 * either an additional-purify line or a plain counted line. Without one, the purify line itself is
 * set into a for-each phrase.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PurifyCorruptWithMultiplierCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PurifyCorruptWithMultiplierCustomDescription", order = 0)]
    public class PurifyCorruptWithMultiplierCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            PurifyCorruptWithMultiplierActions purifyCorruptWithMultiplierActions = battleAction as PurifyCorruptWithMultiplierActions;
            // The multiplier string sets the amount in every branch except the
            // IgnoreForEachOnDescription ones, which format the raw text with amountModified
            // instead.
            string purifyMultiplier = GetPurifyMultiplierString(amountModified, purifyCorruptWithMultiplierActions);
            string purifyCorruptDescriptionBase = GetRawLocalizedDescription(battleAction);
            string finalString = "";
            string basePurifyCorruptActionDescription = "";
            if (purifyCorruptWithMultiplierActions.EnableBasePurifyAmount)
            {
                basePurifyCorruptActionDescription = purifyCorruptWithMultiplierActions.PurifyCorruptAction.GetActionDescription(purifyCorruptWithMultiplierActions.BasePurifyAmount);
                // IgnoreForEachOnDescription prints the counted text as its own line instead of an
                // additional-per-each phrase.
                if(purifyCorruptWithMultiplierActions.IgnoreForEachOnDescription)
                {
                    finalString = basePurifyCorruptActionDescription + "\n" + Smart.Format(purifyCorruptDescriptionBase, amountModified);
                }
                else
                {
                    // Example: BasePurifyAmount 3 with a fixed PurifyMultiplier of 2 gives the
                    // purify line for 3, then the additional-purify pattern filled with "2" (after
                    // the unlockables modification) and the counted text.
                    string purifyActionDescriptionAdditionalEffect = Smart.Format(localizationManager.GetLocalizedAdditionalPurify(), GetAmountWithUnlockablesModification(purifyMultiplier), purifyCorruptDescriptionBase);
                    finalString = basePurifyCorruptActionDescription + "\n" + purifyActionDescriptionAdditionalEffect;
                }

                return finalString;
            }

            // Without a base amount the multiplier itself becomes the purify amount, split into
            // main and bonus integers.
            basePurifyCorruptActionDescription = purifyCorruptWithMultiplierActions.PurifyCorruptAction.GetActionDescription(GetAmountWithoutEquation(purifyMultiplier), GetBonusAmountWithoutEquation(purifyMultiplier));
            if (purifyCorruptWithMultiplierActions.IgnoreForEachOnDescription)
            {
                finalString = basePurifyCorruptActionDescription + "\n" + Smart.Format(purifyCorruptDescriptionBase, amountModified);
            }
            else
            {
                // The purify text is trimmed through LanguagesIndexes before it is inserted into
                // the for-each pattern.
                basePurifyCorruptActionDescription = LanguagesIndexes.RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(basePurifyCorruptActionDescription);
                finalString = Smart.Format(localizationManager.GetLocalizedForEach(), basePurifyCorruptActionDescription, purifyCorruptDescriptionBase);
            }

            return finalString;
        }

        /// <summary>
        /// Returns amountModified unless FixedPurifyMultiplier is set, in which case it returns the
        /// action's PurifyMultiplier as text; subclasses use it too.
        /// </summary>
        protected string GetPurifyMultiplierString(string amountModified, PurifyCorruptWithMultiplierActions ba)
        {
            if(!ba.FixedPurifyMultiplier)
            {
                return amountModified;
            }

            return ba.PurifyMultiplier.ToString();
        }
    }
}
