/*
 * Two-line description: the raw localized text with 1 in {0}, then the action's affliction effect
 * described with the stripped final amount.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SelflessIgniteCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/SelflessIgniteCustomDescription", order = 0)]
    public class SelflessIgniteCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // The first placeholder is fixed at 1 regardless of modifiers.
            string replacedDescription = Smart.Format(GetRawLocalizedDescription(battleAction), 1);
            var descriptionAction = (battleAction as SelflessIgniteAction).AfflictionDefaultEffectAction;
            return replacedDescription + "\n" + descriptionAction.GetActionDescription(GetFinalAmountWithoutEquation(amountModified));
        }
    }
}
