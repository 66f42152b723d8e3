/*
 * Applies a precision action to the first picked die, with the soul heat tier handling of a
 * minimum-variable soul heat action wrapped around it. Castability and the dice action logic both
 * compare the soul heat to use with the action value. With enough heat this action's own logic is
 * used, and with too little the wrapped action of a second, void mantra action supplies the logic.
 * The cast goes through the first action's tier method, which runs the precision cast from a
 * delegate.
 */
using System.Linq;
using Astrea.GameElements;
using UnityEngine;
namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "PrecisionMantraAction", menuName = "Data/Battle/Battle Actions/Sothis/PrecisionMantra Action")]
    public class PrecisionMantraAction : ChooseDiceAction {
        [Header("Precision Action")]
        [SerializeField]
        private PrecisionAction precisionAction;
        [Header("Soul Heat Requirement")]
        [SerializeField]
        private MinimumVariableSoulHeatCastAction precisionMantraLogicAction;
        /// <summary>
        /// Used only to supply the dice action logic when soul heat is too low.
        /// </summary>
        [SerializeField]
        private MinimumVariableSoulHeatCastAction voidMantraLogicAction;
        public MinimumVariableSoulHeatCastAction PrecisionMantraLogicAction {
            get {
                return this.precisionMantraLogicAction;
            }
        }
        public override void ActionSelected(int amount) {
            base.ActionSelected(amount);
            // Clears the precision action's earlier selection after the base selection logic.
            this.precisionAction.ResetVariables();
        }
        public override bool CheckConditionToBeCasted(int actionValue, bool playerHand, DiceOwnerEnum diceOwnerEnum) {
            // True when soul heat is below the value, or when the precision action can be cast;
            // the soul heat check comes first.
            return this.precisionMantraLogicAction.GetSoulHeatAmountToUse(false) < actionValue || this.precisionAction.CheckConditionToBeCasted(playerHand, diceOwnerEnum);
        }
        public override DiceActionLogic GetDiceActionLogic(int actionValue = -1) {
            // Example: 3 soul heat with value 3 keeps this action's logic; 2 soul heat with value
            // 3 switches to the void mantra logic. The default value of -1 keeps this logic
            // whenever the soul heat to use is 0 or more.
            if (this.precisionMantraLogicAction.GetSoulHeatAmountToUse(false) >= actionValue) {
                return this.diceActionLogic;
            }
            return this.voidMantraLogicAction.BattleAction.GetDiceActionLogic(actionValue);
        }
        public override void CastAmount(int amount, GameObject source) {
            // The delegate selects diceList[0] for the precision action and casts it; the other
            // two delegates are null.
            this.precisionMantraLogicAction.CastMultipleSoulHeatTierFirstActionSoulHeatVariableAction(delegate {
                this.precisionAction.DiceSelected(this.diceList[0]);
                this.precisionAction.Cast(source);
            }, null, null, amount, source);
        }
    }
}
