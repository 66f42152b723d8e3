/*
 * Shared base for the corrupt-affliction omens: it holds the minimum amount, offers subclasses the
 * inclusive threshold test and builds the opening clause of their descriptions.
 */
using UnityEngine.Localization.SmartFormat;
using UnityEngine;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnPlayerCorruptAfflictionOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/OnPlayerCorruptAffliction Omen Data")]
    public class OnPlayerCorruptAfflictionOmenData : OmenData
    {
        private const string wheneverCorruptAfflictionChantID = "CorruptAfflictionChant";
        private const string corruptAfflictionMinimunChantID = "CorruptAfflictionMinimunChant";

        [Header("On Player Corrupt Affliction Omen Data")]
        [SerializeField] private int minimunCorruptAfflictionAmount;

        /// <summary>
        /// The test is inclusive: with a minimum of 3, an amount of 3 passes and 2 fails.
        /// </summary>
        protected bool IsMinimunCorruptAmount(int corruptAfflictionAmount) => corruptAfflictionAmount >= minimunCorruptAfflictionAmount;
       
        public override string OmenConvertedDescription()
        {
            string infrontOfDescription = "";

            // Minimums of 1 or less use the generic whenever chant; a larger minimum, such as 3,
            // is formatted into the minimum chant.
            if (minimunCorruptAfflictionAmount <= 1)
            {
                infrontOfDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(wheneverCorruptAfflictionChantID);
            }
            else
            {
                infrontOfDescription = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(corruptAfflictionMinimunChantID),
                    minimunCorruptAfflictionAmount);
            }

            return  infrontOfDescription + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace()
                + base.OmenConvertedDescription();
        }
    }
}
