/*
 * Each activation casts effectAction on the owner with the current amount, then returns one less,
 * so the stack decays by one per activation. unholyMist changes only whether the text says end of
 * its turn or start of your turn.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SafeguardEffect", menuName = "Data/Battle/Effects/Safeguard Effect")]
    public class SafeguardEffect : Effect
    {
        [SerializeField]
        private Astrea.BattleActions.DefaultEffectAction effectAction;
        [SerializeField]
        private bool unholyMist;

        public override string GetEffectDescription(int amount, GameObject effectOwner)
        {
            string conditionText = unholyMist ? localizationManager.GetLocalizedAtTheEndOfItsTurn() :
                localizationManager.GetLocalizedAtTheStartOfYourTurn();
            string effectText = localizationManager.GetLocalizedEffectOwnerReceiveEffectFormatted(
                effectAction.Effect, amount);
            return localizationManager.GetLocalizedConditionActivationThenDecreaseFormatFormatted
                (conditionText,StringExtensions.RemoveLast(effectText), this);
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            ApplyArmor(effectOwner, amount);
            // For example, 3 stacks cast with 3 and leave 2; 1 stack casts with 1 and leaves 0.
            amount--;
            return amount;
        }

        private void ApplyArmor(GameObject effectOwner, int amount)
        {
            effectAction.CastTargetAmount(effectOwner, amount);
        }
    }
}
