/*
 * Builds the description for an effect that references another effect, whose text comes from the
 * localization manager's "then decrease" phrasing. When no concrete amount is given, the amount is
 * shown as a placeholder X. Otherwise the amount fills slot {0} and the effect text fills slot
 * {1}.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "FissionExpertiseEffect", menuName = "Data/Battle/Effects/Orion/FissionExpertise Effect")]
    public class FissionExpertiseEffect : Effect
    {
        [Header("FissionExpertise Effect")]
        [SerializeField] private Effect effect;
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string effectText = localizationManager.GetLocalizedThenDecreaseEffect(effect, 1, false);
            string effectDescription = "";
            // Both NO_VALUE and -1 mean "no concrete amount", for example in tooltips shown before
            // a value exists.
            if (amount == EffectsValues.NO_VALUE || amount == -1)
            {
                effectDescription = GetEffectDescriptionWithAmountReplacedWithX(GetLocalizedDescription(), GetNumberToReplaceWithX(), effectText);
            }
            else
            {
                effectDescription = Smart.Format(GetLocalizedDescription(), amount, effectText);
            }
            return effectDescription + AppendedDescription();
        }
    }
}
