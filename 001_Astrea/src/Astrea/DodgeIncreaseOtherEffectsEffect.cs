/*
 * When activated, adds its amount of another effect to the owner's PlayerEffects. DodgeEffect
 * passes each of these to IsEffectActiveWithActivation after every dodge. Its own localized
 * description is empty, and both description paths format the same whenever-you-dodge template
 * with the critical action's description.
 */
using UnityEngine;
using BattleActions = Astrea.BattleActions;
using SmartFormat = UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DodgeIncreaseOtherEffectsEffect", menuName = "Data/Battle/Effects/Austra/DodgeIncreaseOtherEffects Effect")]
    public class DodgeIncreaseOtherEffectsEffect : Effect
    {
        [SerializeField]
        private Effect effectToIncrease;
        [SerializeField]
        private BattleActions.DefaultEffectAction criticalAction;

        protected override string GetLocalizedDescription()
        {
            return "";
        }
        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return SmartFormat.Smart.Format(localizationManager.GetLocalizedWheneverYouDodgeCorruption(),
                GetCriticalActionDescription(amount));
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return SmartFormat.Smart.Format(localizationManager.GetLocalizedWheneverYouDodgeCorruption(),
                GetCriticalActionDescription(amount));
        }
        private string GetCriticalActionDescription(int amount)
        {
            // NO_VALUE is mapped to -1 before it is passed to the action's description.
            if (amount == EffectsValues.NO_VALUE)
            {
                amount = -1;
            }
            return criticalAction.GetActionDescription(amount).LowercaseFirst();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Requires a PlayerEffects component on the owner; the same amount is added and
            // returned.
            effectOwner.GetComponent<PlayerEffects>().AddEffect(effectToIncrease, effectAmount);
            return effectAmount;
        }
    }
}
