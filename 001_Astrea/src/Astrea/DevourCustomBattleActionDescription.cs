/*
 * Describes a devour action in two lines: the corrupt action's text, then the devour increase.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "DevourCustomBattleActionDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Enemy/DevourCustomBattleActionDescription", order = 0)]
    public class DevourCustomBattleActionDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            DevourAction action = (battleAction as DevourAction);

            // The corrupt part uses the final amount before any "(". The second line fills the raw
            // description with DevourIncreaseAmount.
            return Smart.Format(action.CorruptAction.GetActionDescription(GetFinalAmountWithoutEquation(amountModified))) + "\n" + Smart.Format(GetRawLocalizedDescription(battleAction), action.DevourIncreaseAmount);
        }
    }
}
