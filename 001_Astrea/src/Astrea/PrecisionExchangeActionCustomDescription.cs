/*
 * Hands the whole description to the exchange action's inner logic action, passing the plain
 * amount and bonus parsed from the amount string; the action must be a PrecisionExchangeAction.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;

    [CreateAssetMenu(fileName = nameof(PrecisionExchangeActionCustomDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/" + nameof(PrecisionExchangeActionCustomDescription))]
    public class PrecisionExchangeActionCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var precisionexchangeAction = battleAction as PrecisionExchangeAction;
            return precisionexchangeAction.PrecisionExchangeLogicAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified));
        }
    }
}
