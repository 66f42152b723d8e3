/*
 * Phrases an effect gain as a for-each sentence by putting the action's amount-based description
 * and its raw localized text into the localized for-each template.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GainEffectWithMultiplierCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/GainEffectWithMultiplierCustomDescription", order = 0)]
    public class GainEffectWithMultiplierCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string ret = "";
            // The raw localized text supplies the per-unit part and fills {1} of the template.
            string forEachValue = GetRawLocalizedDescription(battleAction);

            // Both the stripped amount and the bonus amount are passed in, and RemoveLast is
            // applied before the text fills {0}.
            ret = battleAction.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified)).RemoveLast();
            return Smart.Format(localizationManager.GetLocalizedForEach(), ret, forEachValue);
        }

        /// <summary>
        /// Overload that takes the two parts from different actions: the for-each part from
        /// battleActionToGetDescription and the effect part from
        /// battleActionToGetEffectDescription. Passing the same action twice gives the two-argument
        /// result.
        /// </summary>
        public string GetActionDescription(string amountModified, BattleAction battleActionToGetDescription, BattleAction battleActionToGetEffectDescription)
        {
            //We do the same as GetActionDescription, but we call this instead
            //Used when we have two different battle actions but we need the distinct descriptions of each
            string ret = "";
            string forEachValue = GetRawLocalizedDescription(battleActionToGetDescription);

            ret = battleActionToGetEffectDescription.GetActionDescription(GetAmountWithoutEquation(amountModified), GetBonusAmountWithoutEquation(amountModified)).RemoveLast();
            return Smart.Format(localizationManager.GetLocalizedForEach(), ret, forEachValue);
        }
    }
}
