/*
 * Builds the full text for an action that needs a minimum astrium amount and wraps another battle
 * action. GetActionDescription stacks up to four newline-separated lines: the minimum-astrium
 * requirement, the wrapped action's own description, an astrium cost line when there is a cost,
 * and a gain-astrium line when that is enabled. GetMinimumAstriumDescription is public so other
 * descriptions can call it, and the effects list is exposed so they can reach the same astrium
 * effect.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = nameof(BattleActionWithMinimumAstriumActionCustomDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/" + nameof(BattleActionWithMinimumAstriumActionCustomDescription))]
    public class BattleActionWithMinimumAstriumActionCustomDescription : CustomBattleActionDescription
    {
        [SerializeField]
        private PlayerEffectsList playerEffectsList;
        public PlayerEffectsList PlayerEffectsList
        {
            get
            {
                return playerEffectsList;
            }
        }

        private const string minimumAstriumDescriptionID = "MinAstrium";

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var battleActionWithMinimumAstriumAction = battleAction as BattleActionWithMinimumAstriumAction;

            string minimumAstriumDescription = GetMinimumAstriumDescription(battleActionWithMinimumAstriumAction, amountModified);

            var battleActionToUse = battleActionWithMinimumAstriumAction.BattleAction;
            int fixedActionValue = battleActionWithMinimumAstriumAction.FixedActionValue;
            // A positive fixed value overrides the card amount and drops the bonus. For example, a
            // FixedActionValue of 3 describes the wrapped action with 3 and bonus 0, while a value
            // of 0 or less uses the parsed amount and bonus.
            int amount = fixedActionValue > 0 ? fixedActionValue : GetAmountWithoutEquation(amountModified);
            int bonusAmount = fixedActionValue > 0 ? 0 : GetBonusAmountWithoutEquation(amountModified);
            string battleActionActionDescription = battleActionToUse.GetActionDescription(amount, bonusAmount);

            string finalDescription = minimumAstriumDescription + "\n" + battleActionActionDescription;

            int astriumCost = battleActionWithMinimumAstriumAction.AstriumCost;
            // The cost line appears only when the cost is above zero and the action does not
            // disable the cost description.
            if (astriumCost > 0 && !battleActionWithMinimumAstriumAction.DisableAstriumCostDescription)
            {
                string astriumCostDescription = localizationManager.GetLocalizedDecreaseEffect(playerEffectsList.AstriumEffect, astriumCost);
                finalDescription += "\n" + astriumCostDescription;
            }

            if (battleActionWithMinimumAstriumAction.EnableGainAstrium)
            {
                // The gain line uses the action's own GainAstriumAmount, not the card amount.
                string gainAstriumDescription = battleActionWithMinimumAstriumAction.GainAstriumEffectAction.GetActionDescription(battleActionWithMinimumAstriumAction.GainAstriumAmount);
                finalDescription += "\n" + gainAstriumDescription;
            }
            return finalDescription;
        }

        public string GetMinimumAstriumDescription(BattleActionWithMinimumAstriumAction battleActionWithMinimumAstriumAction, string amountModified)
        {
            // A variable minimum takes the parsed card amount; otherwise the action's configured
            // minimum is used.
            int amount = battleActionWithMinimumAstriumAction.VariableMinimumAstriumAmount ? GetAmountWithoutEquation(amountModified) : battleActionWithMinimumAstriumAction.MinimumAstriumAmount;
            return Smart.Format(localizationManager.GetLocalizedString(minimumAstriumDescriptionID), amount);
        }
    }
}
