/*
 * Describes resetting runes as two lines: the effect action at the final parsed amount, then the
 * refresh action's text.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;

    [CreateAssetMenu(fileName = nameof(ResetRunesApplyEffectCustomDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Moonie/" + nameof(ResetRunesApplyEffectCustomDescription))]
    public class ResetRunesApplyEffectCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var resetRuneActionEffect = battleAction as ResetRunesApplyEffectAction;
            string effectActionDescription = resetRuneActionEffect.EffectAction.GetActionDescription(GetFinalAmountWithoutEquation(amountModified));
            // The refresh action is given EffectsValues.NO_VALUE, so its line does not depend on
            // the card amount.
            string refreshActionDescriptioon = resetRuneActionEffect.RefreshAction.GetActionDescription(EffectsValues.NO_VALUE);
            return effectActionDescription + "\n" + refreshActionDescriptioon;
        }
    }
}
