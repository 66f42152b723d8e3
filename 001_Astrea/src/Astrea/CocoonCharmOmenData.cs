/*
 * Puts a callback in the Austra handler's meteor shield slot that activates this omen and plays
 * its feedback. OmenRemoved clears the slot again.
 */
using Events;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CocoonCharmOmenData", menuName = "Data/Battle/Omens System/Omen Data/Austra/CocoonCharmOmenData")]
    public class CocoonCharmOmenData : OmenData {

        public override void Initialize(OmenInstance omenInstance)
        {
            // Plain assignment replaces any callback already in the slot.
            ReferenceSingleton<AustraOmensHandler>.Instance.MeteorShieldOmenAction = () => {
                ActivateOmen();
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<AustraOmensHandler>.Instance.MeteorShieldOmenAction = null;
        }
    }
}
