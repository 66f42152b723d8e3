/*
 * Raises the owner's maximum corruption by the effect amount on first application and on every
 * increase. It then activates the configured omen with half the new maximum, rounded down. Only
 * the first application also runs the owner's augmented-welding setup, and it does so before
 * raising the maximum.
 */
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AugmentedWelding", menuName = "Data/Battle/Effects/Hevelius/AugmentedWelding Effect")]
    public class AugmentedWeldingEffect : Effect
    {
        [SerializeField] private OmenLogic omenLogic;

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            effectOwner.GetComponent<CompanionCorruptionStats>().InitializeAugmentedWelding();
            effectOwner.GetComponent<CompanionCorruptionStats>().IncreaseMaxCorruption(effectAmount);
            // Example: a maximum of 15 gives 15 / 2f = 7.5, floored to 7 for the omen; dividing by
            // 2f keeps the fraction until the floor.
            omenLogic.ActivateOmen(null, Mathf.FloorToInt(effectOwner.GetComponent<CompanionCorruptionStats>().MaxCorruption / 2f), null, null);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            effectOwner.GetComponent<CompanionCorruptionStats>().IncreaseMaxCorruption(effectAmount);
            omenLogic.ActivateOmen(null, Mathf.FloorToInt(effectOwner.GetComponent<CompanionCorruptionStats>().MaxCorruption / 2f), null, null);
        }
    }
}
