/*
 * Formats the localized description for the given id with the fixed values 4 and 50 as its first
 * and second Smart.Format arguments.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BrokenShrineCustomButtonDescriptionData",
        menuName = "Data/UIDescriptionData/BrokenShrineCustomButtonDescriptionData", order = 0)]
    public class
        BrokenShrineCustomButtonDescriptionData : CustomButtonDescriptionData
    {
        public override string GetLocalizedDescription(string id)
        {
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id), 4,
                50);
        }
    }
}
