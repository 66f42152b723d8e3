/*
 * Raises the owner's maximum corruption by the effect amount once, at initialization.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedWeldingEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedWelding Effect")]
    public class CorruptedWeldingEffect : Effect
    {
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats = effectOwner.GetComponent<CorruptedAnimalCorruptionStats>();
            // A maximum of 20 with an amount of 3 gives 23. The float maximum is truncated to int
            // before adding.
            int maxCorruption = (int)corruptedAnimalCorruptionStats.MaxCorruption + effectAmount;
            corruptedAnimalCorruptionStats.ModifyMaxCorruption(maxCorruption, maxCorruption, 0.5f, false);
        }
    }
}
