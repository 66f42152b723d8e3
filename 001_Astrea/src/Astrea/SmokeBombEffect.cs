/*
 * Carries a configured dodge percentage, exposed as DodgePercentage, and formats its description
 * with that percentage and the amount.
 */
using UnityEngine;
using SmartFormat = UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "SmokeBombEffect", menuName = "Data/Battle/Effects/Austra/SmokeBomb Effect")]
    public class SmokeBombEffect : Effect
    {
        [SerializeField]
        private int dodgePercentage;

        public int DodgePercentage { get { return dodgePercentage; } }

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string description = "";
            // NO_VALUE and -1 give the X-placeholder text; any other amount becomes placeholder 1
            // after the percentage, and the appended description follows.
            if (amount == EffectsValues.NO_VALUE || amount == -1)
            {
                description = GetEffectDescriptionWithAmountReplacedWithX(GetLocalizedDescription(), dodgePercentage, GetNumberToReplaceWithX());
            }
            else
            {
                description = SmartFormat.Smart.Format(GetLocalizedDescription(), dodgePercentage, amount);
            }
            return description + AppendedDescription();
        }
    }
}
