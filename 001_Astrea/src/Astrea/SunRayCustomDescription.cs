/*
 * Changes only the second action's text in the multiple-soul-heat-tier description: it shows the
 * localized increases-soul-heat phrase for SecondActionValue with its first letter uppercased.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SunRayCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/SunRayCustomDescription", order = 0)]
    public class SunRayCustomDescription : MultipleSoulHeatTierCustomDescription
    {
        protected override string CustomSecondActionDescription(BattleActions.MultipleSoulHeatTierAction multipleSoulHeatTierAction)
        {
            return StringExtensions.UppercaseFirst(localizationManager.GetLocalizedIncreasesSoulHeatHeatID(multipleSoulHeatTierAction.SecondActionValue));
        }
    }
}
