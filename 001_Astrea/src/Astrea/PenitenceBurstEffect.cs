/*
 * When activated, the effect spawns the second VFX on each active corrupted animal and plays the
 * activation sound. It then runs omenLogic with the effect amount and spawns VFX at the player.
 * The amount is returned unchanged. The description wraps a purify action description in the
 * karma-activated phrasing of another effect.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PenitenceBurstEffect", menuName = "Data/Battle/Effects/Orion/PenitenceBurst Effect")]
    public class PenitenceBurstEffect : Effect
    {
        [Header("Penitence Burst")]
        [SerializeField] private OmenLogic omenLogic;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Description")]
        [SerializeField] private Astrea.BattleActions.PurifyAction purifyAction;

        [SerializeField] GainOtherEffectEffect gainOtherEffectEffect;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // NO_VALUE is mapped to -1 before it reaches the purify action's description.
            return gainOtherEffectEffect.GetKarmaActivatedBaseDescription(purifyAction.GetActionDescription(amount == EffectsValues.NO_VALUE ? -1 : amount)) + AppendedDescription();
        }
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Reads the live active list on each iteration; an empty list spawns no per-animal
            // VFX, but the omen still activates.
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                SpawnSecondVFX(GetVFXOwnerPosition(currentCorruptedAnimals.activeCorruptedAnimals[i]), 3f);
            }
            PlayEffectActivationSFX();
            omenLogic.ActivateOmen(null, effectAmount);
            SpawnVFXOnPlayerPosition(3f);
            return effectAmount;
        }
    }
}
