/*
 * Formats a lunar alignment description by nesting the purify action's text inside a one-argument
 * version of the for-each template. The result goes into this action's raw localized description.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "LunarAlignmentCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Moonie/LunarAlignmentCustomDescription")]
    public class LunarAlignmentCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // A non-LunarAlignmentAction argument makes the as-cast null, and the PurifyAction
            // access then throws.
            var lunarAlignmentAction = battleAction as LunarAlignmentAction;

            string purifyActionDescription =
                lunarAlignmentAction.PurifyAction.GetActionDescription(
                    GetFinalAmountWithoutEquation(amountModified)
                ).RemoveLast();

            string forEach = localizationManager.GetLocalizedForEach();

            // Strips the second placeholder so the template takes only the purify text. " {1}" is
            // removed first so the space in front goes with it. For example, "X {0} Y {1}" becomes
            // "X {0} Y".
            forEach = forEach.Replace(" {1}", "").Replace("{1}", "");

            string result = Smart.Format(forEach, purifyActionDescription);

            // The trimmed for-each sentence fills placeholder {0} of the raw localized
            // description.
            return Smart.Format(GetRawLocalizedDescription(battleAction), result);
        }
    }
}
