/*
 * Builds the text for an action that pairs a wrapped battle action with a hex action, joining the
 * two sub-descriptions as two separate lines.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ActionGainVariableHexDieActionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/ActionGainVariableHexDieActionCustomDescription", order = 0)]
    public class ActionGainVariableHexDieActionCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            ActionGainVariableHexDieAction variableAndHexAction = battleAction as ActionGainVariableHexDieAction;

            var criticalEffectDescription = variableAndHexAction.BattleAction.GetActionDescription();
            // Only the hex part receives a number, taken from amountModified with its equation
            // stripped; the first part uses its default description with no amount.
            var gainHexDescription = variableAndHexAction.HexAction.GetActionDescription(GetAmountWithoutEquation(amountModified));
            
            return criticalEffectDescription + "\n" + gainHexDescription;
        }
    }
}
