/*
 * Enemy effect that spends one stack per activation. Through OptionalActivateEffect, it refills
 * the stack to its starting size while the owner is not defeated. Initialize remembers the
 * starting stack, which both the description and the refill use.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DiceGorgerEffect", menuName = "Data/Battle/Effects/Enemy/DiceGorger Effect")]
    public class DiceGorgerEffect : Effect
    {
        private const string remainingDiceID = "RemainingDice";

        [System.NonSerialized] private int startingAmount;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string description = GetLocalizedDescription();

            // NO_VALUE or -1 shows X. Otherwise the starting size is shown, plus a remaining-dice
            // line when that size is above 1.
            if (amount == EffectsValues.NO_VALUE || amount == -1)
            {
                description = GetEffectDescriptionWithAmountReplacedWithX(description, GetNumberToReplaceWithX());
            }
            else
            {
                description = Smart.Format(description, startingAmount);

                if (startingAmount > 1)
                {
                    description += "\n" + Smart.Format(localizationManager.GetLocalizedString(remainingDiceID), amount);
                }
            }

            return description;
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            startingAmount = effectAmount;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            if (effectAmount > 0)
            {
                // Only an owner with this animal name plays the attack animation and sound; every
                // owner still loses a stack.
                if (effectOwner.GetComponent<CorruptedAnimalInitializer>().CorruptedAnimalData.CorruptedAnimalName == "CorruptedChest")
                {
                    effectOwner.GetComponent<SpriteControl>().PlayAnimation(AnimationType.Attack);
                    PlayEffectActivationSFX();
                }

                effectOwner.GetComponent<CorruptedAnimalEffects>().IsEffectActiveAndDecreaseEffect(this, 1, true, false);
            }
            return effectAmount;
        }

        public override int OptionalActivateEffect(int effectAmount, GameObject effectOwner)
        {
            if (!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
            {
                // Adds back what was spent: a start of 3 with 1 left adds 2. Nothing is added when
                // the stack is full or the owner is defeated.
                if (startingAmount - effectAmount > 0)
                {
                    effectOwner.GetComponent<UnitEffects>().AddEffect(this, startingAmount - effectAmount, true, false);
                }
            }

            return effectAmount;
        }
    }
}
