/*
 * When activated, forces the next purify to be critical by setting CriticalIridescentLight on the
 * referenced CriticalEffect. That flag stays set until CriticalEffect.Initialize resets it.
 * purifyPercentage is exposed and shown in the description.
 */
using UnityEngine;
using SmartFormat = UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "IridescentLightEffect", menuName = "Data/Battle/Effects/Austra/IridescentLight Effect")]
    public class IridescentLightEffect : Effect
    {
        [Header("Critical Damage")]
        [SerializeField]
        private CriticalEffect criticalEffect;
        [SerializeField]
        private int purifyPercentage;

        public int PurifyPercentage { get { return purifyPercentage; } }

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string description = "";
            // NO_VALUE and -1 both give the X-placeholder text; any other amount gives placeholder
            // 0 as the percentage and placeholder 1 as the amount.
            if (amount == EffectsValues.NO_VALUE || amount == -1)
            {
                description = GetEffectDescriptionWithAmountReplacedWithX(GetLocalizedDescription(), purifyPercentage, GetNumberToReplaceWithX());
            }
            else
            {
                description = SmartFormat.Smart.Format(GetLocalizedDescription(), purifyPercentage, amount);
            }
            return description + AppendedDescription();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            criticalEffect.CriticalIridescentLight = true;
            return effectAmount;
        }
    }
}
