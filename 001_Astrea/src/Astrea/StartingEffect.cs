/*
 * Pairs an Effect asset with an amount for serialized starting setups. AllowNesting lets
 * NaughtyAttributes draw both fields inside other serialized objects.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [System.Serializable]
    public class StartingEffect
    {
        [SerializeField] [AllowNesting] private Effect effect;
        public Effect Effect => effect;

        [SerializeField] [AllowNesting] private int effectAmount;
        public int EffectAmount => effectAmount;

        /// <summary>
        /// Copies the amount but shares the same Effect reference.
        /// </summary>
        public StartingEffect(StartingEffect startingEffect)
        {
            effect = startingEffect.Effect;
            effectAmount = startingEffect.EffectAmount;
        }

        public StartingEffect(Effect effect, int effectAmount)
        {
            if (effect != null) {
                this.effect = effect;
            }

            this.effectAmount = effectAmount;
        }

        /// <summary>
        /// Replaces the amount outright instead of adding to it.
        /// </summary>
        public void ModifyEffectAmount(int amount)
        {
            effectAmount = amount;
        }

        public void IncreaseEffectAmount(int amount)
        {
            effectAmount += amount;

            // Caps at INFINITY, so INFINITY-1 plus 5 stores INFINITY.
            if (effectAmount >= EffectsValues.INFINITY) {
                effectAmount = EffectsValues.INFINITY;
                return;
            }
        }
    }
}
