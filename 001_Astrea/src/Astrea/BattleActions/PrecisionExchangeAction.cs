/*
 * Applies a precision action to the first die the player picked and then spends astrium through a
 * separate minimum-astrium action, whose wrapped action is never cast. Castability comes only from
 * that action's astrium gate at the given action value. Selecting this action also resets the
 * precision action so no earlier selection carries over.
 */
using System.Linq;
using Astrea.GameElements;
using GalreNia;
using UnityEngine;
namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "PrecisionExchangeAction", menuName = "Data/Battle/Battle Actions/Orion/PrecisionExchange Action")]
    public class PrecisionExchangeAction : ChooseDiceAction {
        [Header("Precision Action")]
        [SerializeField]
        private PrecisionAction precisionAction;
        [Header("Astrium Requirement")]
        [SerializeField]
        private BattleActionWithMinimumAstriumAction precisionExchangeLogicAction;
        public BattleActionWithMinimumAstriumAction PrecisionExchangeLogicAction {
            get {
                return this.precisionExchangeLogicAction;
            }
        }
        public override void ActionSelected(int amount) {
            base.ActionSelected(amount);
            // The reset comes after the base selection logic has run.
            this.precisionAction.ResetVariables();
        }
        public override bool CheckConditionToBeCasted(int actionValue) {
            // Only astrium is checked here; the precision action's own castability is not
            // consulted.
            return this.precisionExchangeLogicAction.CheckAstriumAmount(actionValue);
        }
        public override void CastAmount(int amount, GameObject source) {
            // Only diceList[0] is used, and astrium is spent only after the precision cast.
            this.precisionAction.DiceSelected(this.diceList[0]);
            this.precisionAction.Cast(source);
            this.precisionExchangeLogicAction.CheckAstriumCost();
        }
    }
}
