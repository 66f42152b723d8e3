/*
 * Countdown effect: each activation removes one stack, and the activation that brings the count to
 * zero defeats the owner outright. For example, a count of 1 becomes 0 and the enemy is defeated.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DeclineEffect", menuName = "Data/Battle/Effects/Enemy/Decline Effect")]
    public class DeclineEffect : Effect
    {
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            effectOwner.GetComponent<CorruptedAnimalEffects>().IsEffectActiveAndDecreaseEffect(this, 1, true, true);
            effectAmount--;

            if (effectAmount == 0)
            {
                effectOwner.GetComponent<CorruptedAnimalCorruptionStats>().InstantlyDefeatEnemy(false);
            }

            return effectAmount;
        }
    }
}
