/*
 * Deferred form of the hurricane: on activation it adds its amount of the hurricane active effect
 * to the owner and then removes itself. Its description reuses the active effect's single-draw
 * text.
 */
using UnityEngine;
using SmartFormat = UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HurricaneNextTurnEffect", menuName = "Data/Battle/Effects/Austra/HurricaneNextTurn Effect")]
    public class HurricaneNextTurnEffect : Effect
    {
        [SerializeField]
        private PlayerEffectsList playerEffectsList;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return SmartFormat.Smart.Format(GetLocalizedDescription(), playerEffectsList.HurricaneActiveEffect.GetDrawActionDescription());
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            UnitEffects unitEffect = effectOwner.GetComponent<UnitEffects>();
            unitEffect.AddEffect(playerEffectsList.HurricaneActiveEffect, amount);
            unitEffect.RemoveEffect(this, false);
            return amount;
        }
    }
}
