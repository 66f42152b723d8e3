/*
 * Adds a corruption bonus to the enemy purify increase from the base class. Initialize installs a
 * function in the misc omen handler that adds a fixed amount to corruption and plays feedback,
 * then runs base setup. OmenRemoved clears that function before tearing down the base. The
 * description lists both bonuses on separate lines.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DecimatorSkullOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/DecimatorSkull Omen Data")]
    public class DecimatorSkullOmenData : IncreasePurifyReceivedByEnemiesOmenData
    {
        private const string increaseCorruptionReceivedByEnemiesID = "IncreaseCorruptionReceivedByEnemies";

        [Header("Decimator Skull")]
        [SerializeField] private int additionalCorruptionAmount = default;

        private Func<int, int> purifyOmenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            Func<int, int> action = new Func<int, int>((int corruptAmount) =>
            {
                // Corruption 3 with additionalCorruptionAmount 2 returns 5.
                corruptAmount += additionalCorruptionAmount;
                omenInstance.EnqueueOmenFeedbackAndPlay();
                return corruptAmount;
            });
            // The handler has a single slot, so this replaces any earlier modifier.
            ReferenceSingleton<MiscOmensHandler>.Instance.OnEnemyCorruptedDecimatorSkullModifierOmenAction = action;
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.OnEnemyCorruptedDecimatorSkullModifierOmenAction = null;
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            // The first line comes from the base purify text and the second formats
            // additionalCorruptionAmount into the localized corruption phrase.
            return GetIncreasePurifyReceivedByEnemiesLocalizedString() + "\n" + Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(increaseCorruptionReceivedByEnemiesID), additionalCorruptionAmount);
        }
    }
}
