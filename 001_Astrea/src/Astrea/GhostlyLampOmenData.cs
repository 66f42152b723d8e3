/*
 * Raises soul heat by one whenever a corrupt affliction meets the inherited minimum amount. The
 * callback sits in the handler's single-time corrupt-affliction list from Initialize until
 * OmenRemoved.
 */
using System.Collections.Generic;
using UnityEngine;
using GalreNia;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GhostlyLampOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/GhostlyLamp Omen Data")]
    public class GhostlyLampOmenData : OnPlayerCorruptAfflictionOmenData
    {
        [Header("Ghostly Lamp Omen Data")]
        [SerializeField] private SoulHeat soulHeat;

        /// <summary>
        /// Kept in a field so OmenRemoved removes the exact delegate that was added.
        /// </summary>
        private System.Action<int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {         
            omenAction = (corruptAfflictionAmount) =>
            {
                if(IsMinimunCorruptAmount(corruptAfflictionAmount))
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    soulHeat.ModifySoulHeat(1);
                }
            };

            ReferenceSingleton<SothisOmensHandler>.Instance.OnPlayerOrSentinelCorruptAfflictionSingleTimeOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.OnPlayerOrSentinelCorruptAfflictionSingleTimeOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            // The base text already starts with the corrupt-affliction chant; the soul heat line
            // is appended directly with no separator.
            return base.OmenConvertedDescription()+ localizationManager.GetLocalizedIncreasesSoulHeatHeatID(1);
        }
    }
}
