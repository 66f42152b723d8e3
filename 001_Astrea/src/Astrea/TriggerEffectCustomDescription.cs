/*
 * Fills the action's raw localized description according to its decrease flags. With decreasing
 * off, the text is returned as is; otherwise it gets a then-decrease clause, preceded by rounding
 * wording when half of the effect is used.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "TriggerEffectCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/TriggerEffectCustomDescription", order = 0)]
    public class TriggerEffectCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            TriggerEffectAction triggerEffectAction = battleAction as TriggerEffectAction;
            string regularDescription = GetRawLocalizedDescription(battleAction);

            if(triggerEffectAction.DecreaseEffect)
            {
                var amountToDecrease = triggerEffectAction.DecreaseEffectAmount;

                if(triggerEffectAction.UseHalfOfTheEffect)
                {
                    // Half mode: {0} takes rounded-up or rounded-down wording according to
                    // RoundedUp, and {1} takes the clause decreasing Effect by
                    // DecreaseEffectAmount.
                    return Smart.Format(regularDescription, 
                                    triggerEffectAction.RoundedUp ? localizationManager.GetLocalizedRoundedUp() : localizationManager.GetLocalizedRoundedDown(),
                                    localizationManager.GetLocalizedThenDecreaseEffect(triggerEffectAction.Effect, amountToDecrease, false));
                }
                else
                {
                    // Without half mode, the decrease clause fills {0}.
                    return Smart.Format(regularDescription, 
                                    localizationManager.GetLocalizedThenDecreaseEffect(triggerEffectAction.Effect, amountToDecrease, false));
                }
            }

            // Returned without Smart.Format, so any placeholders in the text stay as written.
            return regularDescription;
        }
    }
}
