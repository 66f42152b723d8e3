/*
 * Three-tier soul heat action whose castability depends on the third tier once soul heat reaches
 * the second-tier threshold.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DuneSurfingAction", menuName = "Data/Battle/Battle Actions/Sothis/DuneSurfing Action")]
    public class DuneSurfingAction : MultipleSoulHeatTierAction
    {
        /// <summary>
        /// Castable when soul heat is below the second-tier threshold, or else when the third
        /// action itself is castable.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return GetSoulHeatAmountToUse(false) < secondActionSoulHeatAmountToUse || thirdBattleAction.CheckConditionToBeCasted(playerHand, diceOwnerEnum);
        }
    }
}
