/*
 * Each activation casts empowerAction on the owner with the current amount and keeps the stack
 * unchanged. The description joins this effect's formatted text with tormentEffect's description
 * on a new line.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "VendettaEffect", menuName = "Data/Battle/Effects/Vendetta Effect")]
    public class VendettaEffect : Effect
    {
        [SerializeField]
        private Astrea.BattleActions.DefaultEffectAction empowerAction;
        [SerializeField]
        private Effect tormentEffect;
        
        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount,
            GameObject effectOwner)
        {
            // The X variant passes -1 as the empower amount and NO_VALUE to the torment
            // description, instead of a real amount.
            return GetVendettaDescription(-1, EffectsValues.NO_VALUE);
        }
        
        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            // With a known amount, both the empower line and the torment line show that same
            // number.
            return GetVendettaDescription(amount, amount);
        }

        private string GetVendettaDescription(int empowerAmount, int tormentAmount)
        {
            // A newline separates the two parts, so the torment text always appears as a second
            // line.
            return GetDefaultVendettaDescription(empowerAmount) + "\n" + GetTormentDescription(tormentAmount);
        }
        
        private string GetDefaultVendettaDescription(int amount)
        {
            return Smart.Format(GetLocalizedDescription(),
                localizationManager.GetLocalizedEffectOwnerReceiveEffectFormatted(empowerAction.Effect, amount));
        }

        private string GetTormentDescription(int amount)
        {
            return tormentEffect.GetEffectDescription(amount);
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            ApplyEmpower(effectOwner, amount);
            return amount;
        }

        private void ApplyEmpower(GameObject effectOwner, int amount)
        {
            empowerAction.CastTargetAmount(effectOwner, amount);
        }
    }
}
