/*
 * Adds ActionValue to the player's purify only while the run's current heart count is exactly 1.
 * Initialize registers that modifier with the purify omen handler and installs a feedback callback
 * that makes the omen icon blink on the same condition. OmenRemoved takes both out again.
 */
using System;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Localization.Tables;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AzimuthRingOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/AzimuthRing Omen Data")]
    public class AzimuthRingOmenData : OmenData
    {
        [Header("Azimuth Ring")]
        [SerializeField] private ZenithRingOmenData zenithRingOmenData;

        /// <summary>
        /// Kept in a field so OmenRemoved can pass this same delegate instance to Remove; a freshly
        /// built lambda would not match the list entry.
        /// </summary>
        private Func<int, int> omenAction;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (purifyAmount) =>
            {
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts == 1)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    return purifyAmount + ActionValue;
                }

                return purifyAmount;
            };
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyStartModifierOmenActions.Add(omenAction);
            ReferenceSingleton<PurifyOmensHandler>.Instance.AzimuthRingFeedbackAction = () =>
            {
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts == 1)
                {
                    omenInstance.PlayBlinkingFeedback();
                }
                else
                {
                    omenInstance.StopBlinkingFeedback();
                }
            };
            // Run once right away so the blinking state matches the hearts at the moment the omen
            // is added.
            ReferenceSingleton<PurifyOmensHandler>.Instance.AzimuthRingFeedbackAction.Invoke();
        }
        
        public override void OmenRemoved()
        {
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyStartModifierOmenActions.Remove(omenAction);
            ReferenceSingleton<PurifyOmensHandler>.Instance.AzimuthRingFeedbackAction = null;
        }
        
        public override string OmenConvertedDescription()
        {
            // The borrowed zenith-ring text is built with this omen's own ActionValue.
            return GetOmenRawLocalizedDescription() + localizationManager.GetLocalizedSpace() + zenithRingOmenData.GetDealAdditionalPurifyLocalizedDescription(ActionValue);
        }
        
    }
}
