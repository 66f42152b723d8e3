/*
 * Describes and applies an inscription effect that lowers the owner's Karma. The description
 * reuses GainOtherEffectEffect's inscription builder with the star ability and a Karma decrease
 * phrase. Activation decreases the owner's Karma effect by the amount received and returns that
 * amount unchanged.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RedemptionInscriptionEffect", menuName = "Data/Battle/Effects/Orion/RedemptionInscription Effect")]

    public class RedemptionInscriptionEffect : Effect
    {
        [Header("RedemptionInscription Effect")]
        [SerializeField] private KarmaEffect karmaEffect;
        [SerializeField] private GainOtherEffectEffect gainOtherEffectEffect;
        [SerializeField] private ActivateStarAbility activateStarAbility;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string descriptionText = gainOtherEffectEffect.GetInscriptionBaseDescription(activateStarAbility, localizationManager.GetLocalizedDecreaseEffect(karmaEffect, amount, false)) + AppendedDescription();
            return descriptionText;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            effectOwner.GetComponent<UnitEffects>().IsEffectActiveAndDecreaseEffect(karmaEffect, effectAmount);

            return effectAmount;
        }
    }
}
