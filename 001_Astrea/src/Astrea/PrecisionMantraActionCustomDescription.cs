/*
 * Hands the whole description to the mantra action's inner logic action with the parsed plain
 * amount and bonus, so the text matches that logic action's own; the action must be a
 * PrecisionMantraAction.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;

    [CreateAssetMenu(fileName = nameof(PrecisionMantraActionCustomDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/" + nameof(PrecisionMantraActionCustomDescription))]
    public class PrecisionMantraActionCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var precisionMantraAction = battleAction as PrecisionMantraAction;
            return precisionMantraAction.PrecisionMantraLogicAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified));
        }
    }
}
