/*
 * Adds critical chance and multiplier through the Austra handler. Initialize sets the active flag
 * and fills two value slots, and OmenRemoved resets the flag and nulls both slots. Only the
 * multiplier query plays the omen feedback.
 */
using Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HiveModuleOmenData", menuName = "Data/Battle/Omens System/Omen Data/Austra/HiveModuleOmenData")]
    public class HiveModuleOmenData : OmenData {

        [Header("HiveModule Omen")]
        [SerializeField] private int additionalCriticalChance;
        [SerializeField] private int additionalCriticalMultiplier;
    
        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<AustraOmensHandler>.Instance.HiveModuleOmenActive = true;

            // Feedback plays each time the multiplier is requested, then the fixed value is
            // returned.
            ReferenceSingleton<AustraOmensHandler>.Instance.HiveModuleOmenCriticalMultiplierAction = () => {
                omenInstance.EnqueueOmenFeedbackAndPlay();
                return additionalCriticalMultiplier;
            };

            ReferenceSingleton<AustraOmensHandler>.Instance.HiveModuleOmenChanceAction = () => {
                // Returns the configured chance with no feedback.
                return additionalCriticalChance;
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<AustraOmensHandler>.Instance.HiveModuleOmenActive = false;
            ReferenceSingleton<AustraOmensHandler>.Instance.HiveModuleOmenChanceAction = null;
            ReferenceSingleton<AustraOmensHandler>.Instance.HiveModuleOmenCriticalMultiplierAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // The base description is used as the template, with the chance as argument 0 and the
            // multiplier as argument 1.
            return Smart.Format(base.OmenConvertedDescription(), additionalCriticalChance, additionalCriticalMultiplier);
        }
    }
}
