/*
 * Builds the description for an effect whose template takes a count and a purify action's text.
 * The purify text is requested with -4 for Latin languages and -3 otherwise, and its first letter
 * is lower-cased. For Korean, every occurrence of a fixed substring is stripped from it before it
 * fills the template.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CosmicExpansionEffect", menuName = "Data/Battle/Effects/Orion/CosmicExpansion Effect")]

    public class CosmicExpansionEffect : Effect
    {
        [Header("CosmicExpansion Effect")]
        [SerializeField] private BattleActions.BattleAction purifyAction = default;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string text = GetLocalizedDescription();
            string purifyActionDescription = purifyAction.GetActionDescription(LanguagesIndexes.IsCurrentLanguageLatinLanguage() ? -4 : -3).LowercaseFirst();
            if (LanguagesIndexes.IsCurrentLanguageKorean()) {
                purifyActionDescription = purifyActionDescription.Replace("의 ", "");
            }
            // Without a concrete amount the count is replaced by X. Otherwise the amount fills the
            // first slot and the purify text the second.
            if (amount == EffectsValues.NO_VALUE)
            {
                text = GetEffectDescriptionWithAmountReplacedWithX(text, GetNumberToReplaceWithX(), purifyActionDescription);
            }
            else
            {
                text = Smart.Format(text, amount, purifyActionDescription);
            }
            text += AppendedDescription();

            return text;
        }
    }
}
