/*
 * Builds the tag text for a creature-with-effect tag that triggers whenever a die of the
 * configured tier is played.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ScarletSigilCustomTag", menuName = "Data/Battle/Battle Actions/Tags/ScarletSigilCustomTag", order = 0)]
    public class ScarletSigilCustomTag : CreatureWithEffectCustomTag
    {
        [SerializeField]
        private DiceTier riskyDiceTier;

        public override string GetTagDescription()
        {
            var localizationManager = ReferenceSingleton<LocalizationManager>.Instance;
            string wheneverRiskyDieIsUsed = localizationManager.GetLocalizedWheneverYouPlayA();
            // The whenever phrase is lowercased and trimmed by RemoveLast, then its {0} takes the
            // tier's localized name with die.
            string formattedWhenever = Smart.Format(StringExtensions.RemoveLast(StringExtensions.LowercaseFirst(wheneverRiskyDieIsUsed)), riskyDiceTier.GetLocalizedDiceTierWithDie());

            // Fills the creature-with-effect template with the tag name, the purify/corrupt name
            // and the whenever phrase.
            return Smart.Format(GetCreatureWithEffectDescription(), GetTagName(), GetPurifyCorruptName(), formattedWhenever);
        }
    }
}
