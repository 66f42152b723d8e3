/*
 * Enemy effect that passes half of a purification, rounded up, on to the corruption source, when
 * one exists.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EldritchConnectionEffect", menuName = "Data/Battle/Effects/Enemy/EldritchConnection Effect")]
    public class EldritchConnectionEffect : Effect
    {
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        public int DealPurificationToBoss(int amount)
        {
            GameObject corruptionSource = currentCorruptedAnimals.GetCorruptionSource();

            if (corruptionSource != null)
            {
                // 5 becomes 3. INFINITY_PURIFY passes through whole and with its own modifier. The
                // original amount is returned either way.
                int purifyAmount = amount == EffectsValues.INFINITY_PURIFY ? amount : Mathf.CeilToInt(amount / 2f);
                corruptionSource.GetComponent<CorruptionStats>().Purify(purifyAmount, null, amount == EffectsValues.INFINITY_PURIFY ? CorruptionPurifyModifierEnum.ELDRITCHCONNECTIONINFINITY : CorruptionPurifyModifierEnum.NONE, true);
            }

            return amount;
        }
    }
}
