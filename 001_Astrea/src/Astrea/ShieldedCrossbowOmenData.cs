/*
 * Installs a MiscOmensHandler callback that takes an effect amount and a target. It does nothing
 * in the end-of-battle state and ignores targets without CorruptionStats or companions not in the
 * battle. Otherwise it plays feedback and activates the omen on that target with the given amount.
 * Removal clears the slot.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShieldedCrossbowOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/ShieldedCrossbowOmenData", order = 0)]
    public class ShieldedCrossbowOmenData : OmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.ShieldedCrossbowOmenAction = (int effectAmount, GameObject target) =>
            {
                if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState)
                {
                    return;
                }

                // target is dereferenced here, so the caller must pass a non-null object.
                if (target.GetComponent<CorruptionStats>() != null)
                {
                    // Companions count only while CompanionForBattle is true. Every other
                    // CorruptionStats holder passes.
                    if (target.GetComponent<CorruptionStats>() is CompanionCorruptionStats && !(target.GetComponent<CorruptionStats>() as CompanionCorruptionStats).CompanionForBattle)
                    {
                        return;
                    }

                    omenInstance.ActivateOmenFeedback();

                    ActivateOmen(effectAmount, target);
                }
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.ShieldedCrossbowOmenAction = null;
        }
    }
}
