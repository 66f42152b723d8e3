/*
 * Overrides only the second action line of the multiple soul heat tier description, stating a soul
 * heat increase of SecondActionValue with its first letter uppercased.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SolarLullabyCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/SolarLullabyCustomDescription", order = 0)]
    public class SolarLullabyCustomDescription : MultipleSoulHeatTierCustomDescription
    {
        protected override string CustomSecondActionDescription(MultipleSoulHeatTierAction multipleSoulHeatTierAction)
        {
            return localizationManager.GetLocalizedIncreasesSoulHeatHeatID(multipleSoulHeatTierAction.SecondActionValue).UppercaseFirst();
        }
    }
}
