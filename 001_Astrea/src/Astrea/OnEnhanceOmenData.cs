/*
 * Enhance-triggered omen data that exposes the customActivateOmen inspector flag. Its description
 * is a localized string keyed by OmenID plus "_D", formatted with TriggerAmount and placed
 * directly before the base description.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnEnhanceOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/OnEnhanceOmenData")]
    public class OnEnhanceOmenData : OmenData
    {
        [SerializeField]
        private bool customActivateOmen = false;
        public bool CustomActivateOmen
        {
            get { return customActivateOmen; }
        }

        public override string OmenConvertedDescription()
        {
            string extraText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(OmenID + "_D");
            string rest = base.OmenConvertedDescription();
            // string.Format fills {0} with TriggerAmount, and no separator is inserted before the
            // base text.
            return string.Format(extraText, TriggerAmount) +rest;
        }
    }
}
