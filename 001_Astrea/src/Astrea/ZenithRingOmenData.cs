/*
 * Adds purification when the player's corruption is exactly 6. Initialize caches the player's
 * CorruptionStats, adds a modifier to PurifyOmensHandler's start-modifier list and sets its single
 * feedback slot. OmenRemoved removes the modifier and clears the slot.
 */
using GalreNia.Variables;
using System;
using System.Collections.Generic;
using UnityEngine;
using Astrea;
using FMODUnity;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ZenithRingOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/ZenithRing Omen Data")]
    public class ZenithRingOmenData : OmenData
    {
        [Header("Zenith Ring")]
        [SerializeField] GameObjectReference playerGameObjectReference;

        Func<int, int> omenAction;
        /// <summary>
        /// Fetched once in Initialize from the referenced player object, so the modifier keeps
        /// reading that component even if the reference changes later.
        /// </summary>
        CorruptionStats playerCorruptionStats;

        const string dealAdditionalPurifyID = "DealAdditionalPurify";

        public override void Initialize(OmenInstance omenInstance)
        {
            playerCorruptionStats = playerGameObjectReference.value.GetComponent<CorruptionStats>();

            omenAction = (purifyAmount) =>
            {
                // Exact float comparison: only a value of exactly 6 counts. With ActionValue 2, a
                // purify of 3 becomes 5 and the omen feedback plays; any other corruption value
                // passes the amount through.
                if(playerCorruptionStats.CurrentCorruption == 6f)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    return purifyAmount + ActionValue;
                }

                return purifyAmount;
            };

            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyStartModifierOmenActions.Add(omenAction);

            ReferenceSingleton<PurifyOmensHandler>.Instance.ZenithRingFeedbackAction = (playerCurrentCorruption) =>
            {
                // Blinks while the reported corruption is 6 and stops blinking for any other
                // value, matching the condition the purify modifier uses.
                if(playerCurrentCorruption == 6f)
                {
                    omenInstance.PlayBlinkingFeedback();
                    return;
                }

                omenInstance.StopBlinkingFeedback();
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyStartModifierOmenActions.Remove(omenAction);
            ReferenceSingleton<PurifyOmensHandler>.Instance.ZenithRingFeedbackAction = null;
        }

        public override string OmenConvertedDescription()
        {
            base.OmenConvertedDescription();

            // Appends a localized space and the additional-purify text formatted with ActionValue.
            return base.OmenConvertedDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + GetDealAdditionalPurifyLocalizedDescription(ActionValue);
        }

        public string GetDealAdditionalPurifyLocalizedDescription(int additionalPurifyAmount)
        {
            return UnityEngine.Localization.SmartFormat.Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(dealAdditionalPurifyID), additionalPurifyAmount);
        }
    }
}
