/*
 * Combines the inherited enemy purify bonus with a single-slot callback on PurifyOmensHandler that
 * runs ActivateOmen on the enemy passed to it. The slot is set before the base registration and
 * cleared before the base removal. The description formats the raw text with ActionValue.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SyzygyStarOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/SyzygyStar Omen Data")]
    public class SyzygyStarOmenData : IncreasePurifyReceivedByEnemiesOmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            PurifyOmensHandler.Instance.OnEnemyPurifiedSyzygyStarDealCorruptionOmenAction = (enemy) =>
            {
                // The effect is applied before the feedback is queued.
                ActivateOmen(enemy);
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };

            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            PurifyOmensHandler.Instance.OnEnemyPurifiedSyzygyStarDealCorruptionOmenAction = null;

            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
           => $"{GetIncreasePurifyReceivedByEnemiesLocalizedString()}" +
              $"\n" +
              $"{Smart.Format(GetOmenRawLocalizedDescription(), ActionValue)}";
    }
}
