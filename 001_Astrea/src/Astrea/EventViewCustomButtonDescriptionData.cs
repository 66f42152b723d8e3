/*
 * Returns the localized event description, swapping in the fixed EventAstreasHeart_D key for the
 * requested id whenever MapHandler.IsOnAstreasHeart is true.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EventViewCustomButtonDescriptionData",
        menuName = "Data/UIDescriptionData/EventViewCustomButtonDescriptionData", order = 0)]
    public class
        EventViewCustomButtonDescriptionData : CustomButtonDescriptionData
    {
        private const string EventAstreasHeartID = "EventAstreasHeart_D";
        public override string GetLocalizedDescription(string id)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(
                ReferenceSingleton<AssetsReference>.Instance.MapHandler.IsOnAstreasHeart
                    ? EventAstreasHeartID
                    : id);
        }
    }
}
