/*
 * A variant of the corrupt-affliction omen that receives the afflicted enemy and runs the
 * configured action against it when the amount meets the inherited minimum.
 */
using UnityEngine.Localization.SmartFormat;
using UnityEngine;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnPlayerCorruptAfflictionMultipleTimesOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/OnPlayerCorruptAfflictionMultipleTimes Omen Data")]
    public class OnPlayerCorruptAfflictionMultipleTimesOmenData : OnPlayerCorruptAfflictionOmenData
    {
        private System.Action<GameObject,int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (enemyTarget, corruptAfflictionAmount) =>
            {
                // Afflictions below the minimum are ignored silently, with no feedback and no
                // action.
                if (IsMinimunCorruptAmount(corruptAfflictionAmount))
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    // The enemy supplied by the handler is passed through as the action target.
                    ActivateOmen(enemyTarget);
                }

            };

            ReferenceSingleton<SothisOmensHandler>.Instance.OnPlayerOrSentinelCorruptAfflictionMultipleTimesOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.OnPlayerOrSentinelCorruptAfflictionMultipleTimesOmenActions.Remove(omenAction);
        }
    }
}
