/*
 * Describes a PurifyWithBadEffectAction as a purify line and a line for its default effect.
 * IsAmountPurify decides which of the two shows the amount from amountModified, while the other
 * uses a fixed amount from the action.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PurifyWithBadEffectCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PurifyWithBadEffectCustomDescription", order = 0)]
    public class PurifyWithBadEffectCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            PurifyWithBadEffectAction purifyWithBadEffectAction = battleAction as PurifyWithBadEffectAction;
            bool isAmountPurify = purifyWithBadEffectAction.IsAmountPurify;
            // With IsAmountPurify the purify amount follows amountModified, otherwise the action's
            // PurifyAmount; in both cases the bonus integer comes from amountModified.
            int amountPurify = isAmountPurify ? GetAmountWithoutEquation(amountModified): purifyWithBadEffectAction.PurifyAmount;
            string purifyActionDescription = purifyWithBadEffectAction.PurifyAction.GetActionDescription(amountPurify, GetBonusAmountWithoutEquation(amountModified));
            // The opposite choice: EffectAmount when the purify takes the modified amount,
            // otherwise the final amount from amountModified.
            int amountEffect = isAmountPurify ? purifyWithBadEffectAction.EffectAmount: GetFinalAmountWithoutEquation(amountModified);
            string defaultEffectActionDescription = purifyWithBadEffectAction.DefaultEffectAction.GetActionDescription(amountEffect);
            return purifyActionDescription + "\n" + defaultEffectActionDescription;
        }
    }
}
