/*
 * Builds a boss button name by formatting the localized BattleBoss_N template with the localized
 * name for the given id as its single argument.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BossCustomButtonNameData", menuName = "Data/UIDescriptionData/BossCustomButtonNameData", order = 0)]
    public class BossCustomButtonNameData : CustomButtonNameData
    {
        const string battleBossNameID = "BattleBoss_N";
        public override string GetLocalizedName(string id)
        {
            return Smart.Format(
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(battleBossNameID),
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id));
        }
    }
}
