/*
 * Supplies the action that the base astrium-activated omen registers: each time it runs, it
 * activates the omen, then queues and plays the omen's feedback.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AstriumActivatedActionOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/AstriumActivatedAction Omen Data")]
    public class AstriumActivatedActionOmenData : AstriumActivatedOmenData
    {
        protected override System.Action GetOmenAction(OmenInstance omenInstance)
        {
            return delegate
            {
                ActivateOmen();
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };
        }
    }
}
