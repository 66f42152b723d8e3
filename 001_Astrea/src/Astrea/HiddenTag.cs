/*
 * This tag describes hidden battle actions using the base tag text, a newline and the same
 * reroll-removal string that HiddenEffect appends.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HiddenTag", menuName = "Data/Battle/Battle Actions/Tags/HiddenTag", order = 0)]
    public class HiddenTag : Tag
    {
        private const string hiddenRemovedByRerollID = "HiddenRemovedByReroll";

        public override string GetTagDescription()
        {
            return base.GetTagDescription() + "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(hiddenRemovedByRerollID);
        }
    }
}
