/*
 * Tag whose description places several values into a localized template: the base tag text
 * formatted with 99, the vortex bubble effect's name, the purify or corruption word, and its
 * trigger amount.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "VortexBubbleCustomTag", menuName = "Data/Battle/Battle Actions/Tags/VortexBubbleCustomTag", order = 0)]
    public class VortexBubbleCustomTag : Tag
    {
        /// <summary>
        /// Localization key for the outer template.
        /// </summary>
        private const string vortexBubbleTagBaseDescriptionID = "VortexBubbleTagBaseDescription";
        [SerializeField] private VortexBubbleEffect vortexBubbleEffect;

        public override string GetTagDescription()
        {
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(vortexBubbleTagBaseDescriptionID), Smart.Format(base.GetTagDescription(), 99), vortexBubbleEffect.GetEffectName(), ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedPurifyOrCorruptionWord(!vortexBubbleEffect.CorruptedBubble), vortexBubbleEffect.PurifyCorruptAmountToTrigger);
        }
    }
}
