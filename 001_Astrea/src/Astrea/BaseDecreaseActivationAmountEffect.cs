/*
 * Builds the tooltip for an effect that lowers another effect's activation threshold. When the
 * effect is gained or increased, it also asks the owner's UnitEffects to look up that linked
 * effect. The configured type chooses between three paths. KARMA and ASTRIUM read the linked
 * effect's trigger amount and subtract MaxEffectAmount to get the number shown. KARMACORRUPTION
 * uses the base class description and a fixed 1. Initialize forwards to EffectIncreased, so both
 * entry points behave the same.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BaseDecreaseActivationAmountEffect", menuName = "Data/Battle/Effects/Orion/BaseDecreaseActivationAmount Effect")]

    public class BaseDecreaseActivationAmountEffect : Effect
    {
        /// <summary>
        /// Localization key for the KARMA and ASTRIUM texts; KARMACORRUPTION uses the base class
        /// text instead.
        /// </summary>
        private const string baseDecreaseActivationAmountID = "BaseDecreaseActivationAmount";

        public enum BaseDecreaseActivationAmountEffectType
        {
            KARMA,
            ASTRIUM,
            KARMACORRUPTION
        }

        [Header("Base Decrease Activation Amount Effect")]
        [SerializeField] private BaseDecreaseActivationAmountEffectType baseDecreaseActivationAmountEffectType = default;
        /// <summary>
        /// Linked effect whose threshold is described; the description casts it to KarmaEffect for
        /// KARMA and to AstriumEffect for ASTRIUM to read its trigger amount.
        /// </summary>
        [SerializeField,] private Effect effect = default;


        protected override string GetLocalizedDescription()
        {
            if (baseDecreaseActivationAmountEffectType == BaseDecreaseActivationAmountEffectType.KARMACORRUPTION)
            {
                 return base.GetLocalizedDescription();
            }

            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(baseDecreaseActivationAmountID);
        }

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string descriptionText = GetLocalizedDescription();

            int decreaseAmount;
            if (baseDecreaseActivationAmountEffectType == BaseDecreaseActivationAmountEffectType.KARMA)
            {
                // Example: AmountToTriggerKarma 10 and MaxEffectAmount 7 give a shown decrease of
                // 3.
                decreaseAmount = (effect as KarmaEffect).AmountToTriggerKarma - MaxEffectAmount;
            }
            else if (baseDecreaseActivationAmountEffectType == BaseDecreaseActivationAmountEffectType.ASTRIUM)
            {
                decreaseAmount = (effect as AstriumEffect).AmountToTriggerAstrium - MaxEffectAmount;
            }
            else
            {
                decreaseAmount = 1;
            }
           
            // Without a concrete amount the count becomes X. The KARMA and ASTRIUM templates take
            // the linked effect's name as an extra leading argument, so their argument order
            // differs from the KARMACORRUPTION template.
            if (amount == EffectsValues.NO_VALUE)
            {
                if (baseDecreaseActivationAmountEffectType == BaseDecreaseActivationAmountEffectType.KARMACORRUPTION)
                {
                    descriptionText = GetEffectDescriptionWithAmountReplacedWithX(descriptionText, GetNumberToReplaceWithX(), decreaseAmount);
                }
                else
                {
                    descriptionText = GetEffectDescriptionWithAmountReplacedWithX(descriptionText, effect.GetEffectName(), GetNumberToReplaceWithX(), decreaseAmount);
                }            
            }
            else
            {
                if (baseDecreaseActivationAmountEffectType == BaseDecreaseActivationAmountEffectType.KARMACORRUPTION)
                {
                    descriptionText = Smart.Format(descriptionText, amount, decreaseAmount);
                }
                else
                {
                    descriptionText = Smart.Format(descriptionText, effect.GetEffectName(), amount, decreaseAmount);
                }
            }

            return descriptionText + AppendedDescription();
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            EffectIncreased(effectAmount, effectOwner, source);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Only KARMA and ASTRIUM touch the linked effect, looking it up on the owner with the
            // activation flag set to false; KARMACORRUPTION does nothing here.
            if (baseDecreaseActivationAmountEffectType != BaseDecreaseActivationAmountEffectType.KARMACORRUPTION)
            {
                effectOwner.GetComponent<UnitEffects>().IsEffectActiveWithActivation(effect, false);
            }
        }
    }
}
