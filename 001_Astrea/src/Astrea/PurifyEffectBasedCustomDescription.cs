/*
 * Describes a PurifyEffectBasedAction as two lines: its base purify with the fixed
 * BasePurifyAmount, then an additional-purify line giving the amount from amountModified for each
 * counted effect.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PurifyEffectBasedCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PurifyEffectBasedCustomDescription", order = 0)]
    public class PurifyEffectBasedCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            PurifyEffectBasedAction purifyEffectBasedAction = battleAction as PurifyEffectBasedAction;
            string effectDescriptionText = GetRawLocalizedDescription(battleAction);
            string basePurifyActionDescription = purifyEffectBasedAction.PurifyAction.GetActionDescription(purifyEffectBasedAction.BasePurifyAmount);
            // amountModified goes through GetAmountWithUnlockablesModification before it fills the
            // additional-purify pattern, alongside the raw effect text.
            string purifyActionDescriptionAdditionalEffect = Smart.Format(localizationManager.GetLocalizedAdditionalPurify(), GetAmountWithUnlockablesModification(amountModified), effectDescriptionText);
            return basePurifyActionDescription + "\n" + purifyActionDescriptionAdditionalEffect;
        }
    }
}
