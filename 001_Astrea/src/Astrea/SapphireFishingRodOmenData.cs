/*
 * Adds the omen's ActionValue to an effect amount through the Cellarius handler's slot, playing
 * feedback each time. OmenRemoved clears the slot.
 */
using Events;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SapphireFishingRodOmenData", menuName = "Data/Battle/Omens System/Omen Data/Cellarius/SapphireFishingRodOmenData", order = 0)]
    public class SapphireFishingRodOmenData : OmenData{

        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<CellariusOmensHandler>.Instance.SapphireFishingRodOmenAction = (effectAmount) =>
            {
                omenInstance.ActivateOmenFeedback();
                // Example: an incoming 2 with an ActionValue of 3 returns 5.
                return effectAmount + ActionValue;
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<CellariusOmensHandler>.Instance.SapphireFishingRodOmenAction = null;
        }
    }
}
