/*
 * Builds the tag text for a creature-with-effect tag. The ruin flag chooses the turn-timing
 * wording, and a then-decrease-effect clause is added optionally.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ReliefAfflictionRuinCustomTag", menuName = "Data/Battle/Battle Actions/Tags/ReliefAfflictionRuinCustomTag", order = 0)]
    public class ReliefAfflictionRuinCustomTag : CreatureWithEffectCustomTag
    {
        [SerializeField]
        private bool thenDecreaseEffect;
        /// <summary>
        /// Shown in the inspector only when thenDecreaseEffect is set; the clause decreases this
        /// effect by 1.
        /// </summary>
        [SerializeField, ShowIf("thenDecreaseEffect")]
        private Effect effectToDecrease;
        /// <summary>
        /// True selects start-of-turn wording; false selects end-of-turn wording.
        /// </summary>
        [SerializeField]
        private bool ruin;

        public override string GetTagDescription()
        {
            // With thenDecreaseEffect set, the CreatureWithEffectThenDecreaseEffect entry replaces
            // the standard creature-with-effect text.
            string creatureWithEffectDescription = thenDecreaseEffect ? ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("CreatureWithEffectThenDecreaseEffect") : GetCreatureWithEffectDescription();
            string thenDecreaseEffectDescription = thenDecreaseEffect ? ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThenDecreaseEffect(effectToDecrease, 1, false) : "";
            string ruinOrAffliction = ruin ? ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAtTheStartOfTheirTurn() : ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAtTheEndOfTheirTurn();
            // Arguments in order: tag name, purify/corrupt name, the timing phrase lowercased with
            // RemoveLast applied, then the decrease clause, which is empty when the flag is off.
            return Smart.Format(creatureWithEffectDescription, GetTagName(), GetPurifyCorruptName(), 
                                ruinOrAffliction.LowercaseFirst().RemoveLast(), 
                                thenDecreaseEffectDescription);
        }
    }
}
