/*
 * Soul heat action castable only once effective soul heat reaches a fixed minimum.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "MinimumSoulHeatAction", menuName = "Data/Battle/Battle Actions/Sothis/MinimumSoulHeat Action")]
    public class MinimumSoulHeatAction : MinimumSoulHeatBasedAction
    {
        [Header("Soul Heat")]
        [SerializeField] protected int minSoulHeatToUse;

        public int MinSoulHeatToUse => minSoulHeatToUse;

        /// <summary>
        /// Passes true so distortion feedback can show during the check; with the distortion
        /// hieroglyph active the amount counts as 10, so a minimum of 8 passes at any counter.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return GetSoulHeatAmountToUse(true) >= minSoulHeatToUse;
        }
    }
}
