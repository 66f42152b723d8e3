/*
 * Produces a two-line description for an even/odd soul heat action, one line per branch, and bolds
 * the branch that applies now. Each branch's text can be extended with an "and increases soul
 * heat" phrase. It is then set into its half of a shared localized template that is split on the
 * newline. Highlighting follows the parity of the action's Counter and happens only when the
 * inherited IsAddHighlight allows it.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EvenOddSoulHeatCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/EvenOddSoulHeatCustomDescription", order = 0)]
    public class EvenOddSoulHeatCustomDescription : MultipleActionCustomDescription
    {
        private const string andIncreasesSoulHeatHeatID = "AndIncreasesSoulHeat";
        /// <summary>
        /// Looked up through the LocalizationManager singleton on every read, so it follows the
        /// current language.
        /// </summary>
        private string andIncreasesSoulHeatHeatLocalized
        {
            get { return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(andIncreasesSoulHeatHeatID); }
        }

        [SerializeField] private SoulHeatBasedCustomDescription soulHeatBasedCustomDescription;
        private string dontBreakChantingID
        {
            get { return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(soulHeatBasedCustomDescription.DontBreakChantingID); }
        }



        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {

            EvenOddSoulHeatAction action = battleAction as EvenOddSoulHeatAction;

            string evenSoulHeatEffectActionDescription = action.EvenAction.GetActionDescription(GetAmountWithoutEquation(amountModified));
            if(action.EclipseBlastCorruptionIncreaseSoulHeat)
            {

                if (!(LanguagesIndexes.IsCurrentLanguageKorean()))
                {
                    // The branch text is trimmed with RemoveLast before the phrase is joined on,
                    // except when the current language is Korean.
                    evenSoulHeatEffectActionDescription = evenSoulHeatEffectActionDescription.RemoveLast();
                }

                evenSoulHeatEffectActionDescription = evenSoulHeatEffectActionDescription + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + andIncreasesSoulHeatHeatLocalized;
            }

            string oddSoulHeatEffectActionDescription = action.OddAction.GetActionDescription(GetAmountWithoutEquation(amountModified));
            if (action.SandshapingIncreaseSoulHeat)
            {
                // Here the odd branch is trimmed with RemoveLast in every language, unlike the
                // even branch above.
                oddSoulHeatEffectActionDescription = oddSoulHeatEffectActionDescription.RemoveLast();
                oddSoulHeatEffectActionDescription = oddSoulHeatEffectActionDescription + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + andIncreasesSoulHeatHeatLocalized;
            }

            // The localized template must hold at least one newline; without one, split[1] throws
            // IndexOutOfRangeException.
            string[] split = localizationManager.GetLocalizedEvenOddSoulHeat().Split('\n');
            string evenActionDescription = split[0];
            string oddActionDescription = split[1];
            // The odd half refers to argument {1} of the joint template, and renaming it to {0}
            // lets it be formatted with the odd text alone; for example "Odd: {1}" becomes "Odd:
            // {0}".
            oddActionDescription = oddActionDescription.Replace("{1}", "{0}");

            evenSoulHeatEffectActionDescription = Smart.Format(evenActionDescription, evenSoulHeatEffectActionDescription);
            oddSoulHeatEffectActionDescription = Smart.Format(oddActionDescription, oddSoulHeatEffectActionDescription);

            if (IsAddHighlight())
            {
                // Counter 4 bolds the even line and Counter 3 the odd one, so only one of the two
                // lines gets highlighted.
                if(action.Counter % 2 == 0)
                {
                    evenSoulHeatEffectActionDescription = GetHighlightedDescription(evenSoulHeatEffectActionDescription);
                }
                else
                {
                    oddSoulHeatEffectActionDescription = GetHighlightedDescription(oddSoulHeatEffectActionDescription);
                }
            }

            return evenSoulHeatEffectActionDescription + '\n' + oddSoulHeatEffectActionDescription;
        }
    }

    

}
