/*
 * Builds a boss button description from three parts: the localized text for the given id, a
 * newline, and the localized BossRewardDescription template. That template is formatted with the
 * serialized starShardsAmount as its only argument.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BossCustomButtonDescriptionData",
        menuName = "Data/UIDescriptionData/BossCustomButtonDescriptionData", order = 0)]
    public class BossCustomButtonDescriptionData : CustomButtonDescriptionData
    {
        private const string bossRewardDescriptionID = "BossRewardDescription";

        [SerializeField] private int starShardsAmount;

        public override string GetLocalizedDescription(string id)
        {
            string bossRewardFormatString =
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(bossRewardDescriptionID);
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id) + "\n" +
                   Smart.Format(bossRewardFormatString, starShardsAmount);
        }
    }
}
