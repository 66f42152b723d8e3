/*
 * Joins two effect descriptions, each shown with either the stripped modified amount or a
 * per-effect override. An optional star requirement line comes first. A flag can put both effects
 * on one line, separated by a localized space in place of a newline.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GainTwoEffectsCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/GainTwoEffectsCustomDescription", order = 0)]
    public class GainTwoEffectsCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            GainTwoEffectsAction gainTwoEffectsAction = battleAction as GainTwoEffectsAction;

            DefaultEffectAction firstEffectDefaultEffectAction = gainTwoEffectsAction.FirstEffectAction as DefaultEffectAction;
            // The override flags let either effect show a fixed amount; e.g. with
            // OverrideFirstEffectAmount set and FirstEffectAmountToOverride 2, the first part
            // shows 2 whatever amountModified holds.
            int firstEffectAmount = gainTwoEffectsAction.OverrideFirstEffectAmount ? gainTwoEffectsAction.FirstEffectAmountToOverride : GetAmountWithoutEquation(amountModified);
            string retFirst = firstEffectDefaultEffectAction.GetActionDescription(firstEffectAmount);

            DefaultEffectAction secondEffectDefaultEffectAction = gainTwoEffectsAction.SecondEffectAction as DefaultEffectAction;
            int secondEffectAmount = gainTwoEffectsAction.OverrideSecondEffectAmount ? gainTwoEffectsAction.SecondEffectAmountToOverride : GetAmountWithoutEquation(amountModified);
            string retSecond = "";

            // UseEffectDescription describes the second effect through its Effect, not through the
            // action wrapper.
            if(gainTwoEffectsAction.UseEffectDescription)
            {
                retSecond = secondEffectDefaultEffectAction.Effect.GetEffectDescription(secondEffectAmount);
            }
            else
            {
                retSecond = secondEffectDefaultEffectAction.GetActionDescription(secondEffectAmount);
            }

            // Order is the star requirement (when enabled), the first effect, the separator, then
            // the second effect.
            string regularDescription = (gainTwoEffectsAction.EnableStarRequirement ? gainTwoEffectsAction.StarRequirementAction.StarAbilityToUse.GetLocalizedRequirement() + "\n" : "")
                                      + retFirst + (gainTwoEffectsAction.PutFirstAndSecondDescriptionInTheSameLine ? localizationManager.GetLocalizedSpace() : "\n")
                                      + retSecond;
            return regularDescription;
        }
    }
}
