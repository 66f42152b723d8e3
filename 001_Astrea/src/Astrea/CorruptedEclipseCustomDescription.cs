/*
 * Describes an even/odd soul heat action by describing its even and odd branches with the same
 * amount. Both texts go into the action's raw localized template, the even text as argument 0 and
 * the odd text as argument 1.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedEclipseCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Enemy/CorruptedEclipseCustomDescription", order = 0)]
    public class CorruptedEclipseCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // battleAction must be an EvenOddSoulHeatAction, or the cast yields null and the next
            // line throws.
            EvenOddSoulHeatAction action = battleAction as EvenOddSoulHeatAction;

            string evenSoulHeatEffectActionDescription = action.EvenAction.GetActionDescription(GetAmountWithoutEquation(amountModified));
            string oddSoulHeatEffectActionDescription = action.OddAction.GetActionDescription(GetAmountWithoutEquation(amountModified));

            string actionDescription = GetRawLocalizedDescription(battleAction);

            return Smart.Format(actionDescription, evenSoulHeatEffectActionDescription, oddSoulHeatEffectActionDescription);
        }
    }
}
