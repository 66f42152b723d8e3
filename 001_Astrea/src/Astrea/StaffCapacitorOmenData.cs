/*
 * Adds additionalPurifyAmount to purify received by enemies only while there are no active
 * companions. The modifier comes from the GetPurifyOmenAction override of the base class.
 * Initialize also sets a Hevelius handler callback that blinks the omen icon on the same
 * condition. The callback reads companions from AssetsReference, while the modifier reads the
 * serialized currentCompanions reference.
 */
using System;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Localization.Tables;

namespace Astrea
{
    [CreateAssetMenu(fileName = "StaffCapacitorOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/StaffCapacitor Omen Data")]
    public class StaffCapacitorOmenData : IncreasePurifyReceivedByEnemiesOmenData
    {
        [Header("Sentinel Ring")]
        [SerializeField] private CurrentCompanions currentCompanions;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<HeveliusOmensHandler>.Instance.StaffCapacitorFeedbackAction = () =>
            {
                if (ReferenceSingleton<AssetsReference>.Instance.CurrentCompanions.ActiveCompanions.Count == 0)
                {
                    omenInstance.PlayBlinkingFeedback();
                }
                else
                {
                    omenInstance.StopBlinkingFeedback();
                }
            };
            // The first feedback check is delayed 0.1 seconds through the coroutine handler.
            InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 0.1f, () =>
            {
                // The null-conditional call covers OmenRemoved clearing the callback before the
                // delay ends.
                ReferenceSingleton<HeveliusOmensHandler>.Instance.StaffCapacitorFeedbackAction?.Invoke();
            });
            base.Initialize(omenInstance);
        }

        /// <summary>
        /// The returned closure captures omenInstance so each boosted purify can play the omen
        /// feedback.
        /// </summary>
        public override Func<int, int> GetPurifyOmenAction(OmenInstance omenInstance)
        {
            return (purifyAmount) =>
            {
                if (currentCompanions.ActiveCompanions.Count == 0)
                {
                    omenInstance.ActivateOmenFeedback();
                    return purifyAmount + additionalPurifyAmount;
                }

                return purifyAmount;
            };
        }
        
        public override void OmenRemoved()
        {
            ReferenceSingleton<HeveliusOmensHandler>.Instance.StaffCapacitorFeedbackAction = null;
            base.OmenRemoved();
        }
        
        public override string OmenConvertedDescription()
        {
            // The bonus text is lowercased at its first letter so it reads as the continuation of
            // the raw description.
            return GetOmenRawLocalizedDescription() + localizationManager.GetLocalizedSpace() +
                   GetIncreasePurifyReceivedByEnemiesLocalizedString(additionalPurifyAmount).LowercaseFirst();
        }
    }
}
