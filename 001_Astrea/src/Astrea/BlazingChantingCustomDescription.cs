/*
 * Builds the card text for a BlazingChantingAction as three lines: the shared chanting text from
 * the linked NonNormalChantingCustomDescription, then the same-target affliction step, then the
 * draw step.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BlazingChantingCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/BlazingChantingCustomDescription", order = 0)]
    public class BlazingChantingCustomDescription : CustomBattleActionDescription
    {
        [SerializeField] private NonNormalChantingCustomDescription nonNormalChantingCustomDescription;

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // Melissae [Chanting], affliction on the same target and draw y
            BlazingChantingAction blazingChantingAction = battleAction as BlazingChantingAction;
            // The affliction line uses the integer GetAmountWithoutEquation takes from
            // amountModified, but the draw line uses the action's own DrawDiceAmount, so only the
            // affliction amount follows the modified value.
            return nonNormalChantingCustomDescription.GetActionDescription(amountModified, battleAction) + "\n" + blazingChantingAction.AfflictionSameTargetAction.GetActionDescription(GetAmountWithoutEquation(amountModified)) + "\n" + blazingChantingAction.DrawAction.GetActionDescription(blazingChantingAction.DrawDiceAmount);
        }
    }
}
