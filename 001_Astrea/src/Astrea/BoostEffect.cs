/*
 * Marks the owner's dice activation as boosted on each activation and uses up one stack each time,
 * unless the amount is infinite.
 */
using FMODUnity;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BoostEffect", menuName = "Data/Battle/Effects/Boost Effect")]
    public class BoostEffect : Effect
    {
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // Amounts at or above EffectsValues.INFINITY use a fixed infinite-boost string instead
            // of the base description.
            if (amount >= EffectsValues.INFINITY)
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("BoostInf_D");
            }
            return base.GetEffectDescription(amount);
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            effectOwner.GetComponent<UnitsDiceActivation>().Boosted(true);
            // Infinite amounts come back unchanged so they never run out; otherwise 3 returns 2.
            if (effectAmount >= EffectsValues.INFINITY)
            {
                return effectAmount;
            }
            return --effectAmount;
        }
    }
}
