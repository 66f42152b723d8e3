/*
 * Builds the chanting part of card text that several chanting descriptions share. It starts with
 * the chanting name set into the target purify/corrupt phrase, optionally followed by lines for
 * extra chanting gained, extra chanting gained for each counted item, and the action's own text.
 * Other description assets hold a reference to this one and call GetActionDescription or
 * GetChantingDescriptionLocalized. The inspector flags decide which parts appear, and the parts
 * are always joined in the same order.
 */
using Astrea.BattleActions;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "NonNormalChantingCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/NonNormalChantingCustomDescription", order = 0)]
    public class NonNormalChantingCustomDescription : CustomBattleActionDescription
    {
        /// <summary>
        /// Localization key for the chanting name; preview descriptions read it through ChantingID.
        /// </summary>
        private const string chantingID = "Chanting_D";
        private const string gainAdditionalEffectID = "GainAdditionalEffect";
        private const string gainAdditionalEffectForEachID = "GainAdditionalEffectForEach";

        [SerializeField] private PurifyCorruptCustomDescription purifyCorruptCustomDescription;
        /// <summary>
        /// When set, the action's own raw text is appended, but only if
        /// gainAdditionalChantingForEach is off.
        /// </summary>
        [SerializeField] private bool appendActionDescription;
        /// <summary>
        /// Chooses a new line instead of a localized space before the appended text.
        /// </summary>
        [SerializeField] private bool appendActionDescriptionWithNewParagraph;

        [Header("Additional Chanting")]
        [SerializeField] private bool gainAdditionalChanting;
        /// <summary>
        /// A positive value replaces the amount from amountModified; zero or a negative value falls
        /// back to it.
        /// </summary>
        [SerializeField, ShowIf("gainAdditionalChanting")] private int fixedAdditionalChanting;
        [SerializeField] private bool gainAdditionalChantingForEach;
        /// <summary>
        /// Same fallback rule as fixedAdditionalChanting, but the fallback amount is also passed
        /// through the unlockables modification.
        /// </summary>
        [SerializeField, ShowIf("gainAdditionalChantingForEach")] private int fixedAdditionalChantingForEach;
        public string ChantingID
        {
            get
            {
                return chantingID;
            }
        }

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // Melissae [Chanting]
            ChantingAction chantingAction = battleAction as ChantingAction;
            // The chanting name inside the target phrase is always the first part of the result.
            string purifyChantingLocalized = GetChantingDescriptionLocalized(battleAction);
            string additionalGainChantingEffect = "";
            if (gainAdditionalChanting)
            {
                // For example, fixedAdditionalChanting 2 shows 2 whatever amountModified holds,
                // while 0 shows the integer GetAmountWithoutEquation takes from amountModified.
                additionalGainChantingEffect = "\n" + Smart.Format(
                    localizationManager.GetLocalizedString(gainAdditionalEffectID),
                    fixedAdditionalChanting > 0 ? fixedAdditionalChanting : GetAmountWithoutEquation(amountModified),
                    chantingAction.ChantingEffect.GetEffectName());
            }

            string additionalGainChantingEffectForEach = "";
            if (gainAdditionalChantingForEach)
            {
                additionalGainChantingEffectForEach = "\n" + Smart.Format(
                    localizationManager.GetLocalizedString(gainAdditionalEffectForEachID),
                    fixedAdditionalChantingForEach > 0 ? fixedAdditionalChantingForEach.ToString() : GetAmountWithUnlockablesModification(GetAmountWithoutEquation(amountModified).ToString()),
                    chantingAction.ChantingEffect.GetEffectName(),
                    GetRawLocalizedDescription(battleAction));
            }

            string actionDescription = "";
            // Skipped when the for-each line is shown, since that line already embeds the raw
            // description.
            if (appendActionDescription && !gainAdditionalChantingForEach)
            {
                // The appended text uses GetFinalAmountWithoutEquation, unlike the two
                // additional-chanting lines.
                actionDescription = (appendActionDescriptionWithNewParagraph ? "\n" : localizationManager.GetLocalizedSpace())
                    + Smart.Format(GetRawLocalizedDescription(battleAction), GetFinalAmountWithoutEquation(amountModified));
            }

            return purifyChantingLocalized + additionalGainChantingEffect + additionalGainChantingEffectForEach + actionDescription;
        }

        /// <summary>
        /// Formats the chanting name into the target purify/corrupt phrase of the linked
        /// PurifyCorruptCustomDescription, so the result depends on the action's TargetData.
        /// </summary>
        public string GetChantingDescriptionLocalized(BattleAction battleAction)
        {
            string purifyChantingLocalized = localizationManager.GetLocalizedString(chantingID);
            return Smart.Format(purifyCorruptCustomDescription.GetTargetCorruptPurifyLocalized(battleAction), purifyChantingLocalized);
        }
    }
}
