/*
 * Gates an inner action on soul heat: it can be cast when the soul heat to use is below the action
 * value, or whenever the inner action itself can be cast for the player. Casting with an amount
 * hands the base tier method a delegate that casts the inner action without an amount, together
 * with the amount and source, and passes null for the other two delegates.
 */
using System;
using System.Linq;
using Astrea.GameElements;
using UnityEngine;
namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "MinimumVariableSoulHeatCastAction", menuName = "Data/Battle/Battle Actions/Sothis/MinimumVariableSoulHeatCast Action")]
    public class MinimumVariableSoulHeatCastAction : MultipleSoulHeatTierAction {
        public override bool CheckConditionToBeCasted(int actionValue, bool playerHand, DiceOwnerEnum diceOwnerEnum) {
            // The inner check always uses DiceOwnerEnum.PLAYER, whatever owner the caller passes.
            // With 2 soul heat and a value of 3, the first test is already true and the inner
            // action is not asked.
            return GetSoulHeatAmountToUse(false) < actionValue || this.battleAction.CheckConditionToBeCasted(playerHand, DiceOwnerEnum.PLAYER);
        }
        public override void CastAmount(int amount, GameObject source) {
            CastMultipleSoulHeatTierFirstActionSoulHeatVariableAction(delegate {
                this.battleAction.Cast(source);
            }, null, null, amount, source);
        }
    }
}
