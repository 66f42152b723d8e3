/*
 * Fills the Cellarius water sword slot with a callback that plays feedback and activates this omen
 * on the given target with the given amount. Companions not taking part in the battle are skipped.
 * OmenRemoved clears the slot.
 */
using Events;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "WaterSwordOmenData", menuName = "Data/Battle/Omens System/Omen Data/Cellarius/WaterSwordOmenData", order = 0)]
    public class WaterSwordOmenData : OmenData{
        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<CellariusOmensHandler>.Instance.WaterSwordOmenAction = ((effectAmount, target)=>
            {
                // Targets without CompanionCorruptionStats are not filtered. Only companions whose
                // CompanionForBattle is false are skipped.
                if (target.TryGetComponent(out CompanionCorruptionStats corruptionStats))
                {
                    if (!corruptionStats.CompanionForBattle)
                        return;
                }
                omenInstance.ActivateOmenFeedback();
                // The amount comes from the handler rather than from a configured value.
                ActivateOmen(effectAmount, target);
            });
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<CellariusOmensHandler>.Instance.WaterSwordOmenAction = null;
        }
    }
}
