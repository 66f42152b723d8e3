/*
 * Runs the omen's configured action each time the handler reports a corrupt affliction on an
 * enemy, through the handler's multiple-times list. Unlike the minimum-amount variants, it ignores
 * the amount passed in.
 */
using System.Collections.Generic;
using UnityEngine;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnPlayerCorruptAfflictionEnemyOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/OnPlayerCorruptAfflictionEnemy Omen Data")]
    public class OnPlayerCorruptAfflictionEnemyOmenData : OmenData
    {
        private const string corruptAfflictionEnemyChantID = "CorruptAfflictionEnemyChant";

        /// <summary>
        /// Stored so that removal passes back the same delegate instance that was added.
        /// </summary>
        private System.Action<int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (corruptAfflictionAmount) =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
                ActivateOmen();
            };

            ReferenceSingleton<SothisOmensHandler>.Instance.OnPlayerSentinelCorruptAfflictionEnemyMultipleTimesOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.OnPlayerSentinelCorruptAfflictionEnemyMultipleTimesOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            // The chant text is joined to the base description with a localized space as
            // separator.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(corruptAfflictionEnemyChantID)
                + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace()
                + base.OmenConvertedDescription();
        }
    }
}
