/*
 * Describes an invoke action as its raw localized template filled with the starting epic
 * percentage. When an extra action is enabled, that action's description line comes first.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = "InvokeCustomBattleActionDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/" + nameof(InvokeCustomBattleActionDescription))]
    public class InvokeCustomBattleActionDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var invokeAction = battleAction as InvokeAction;
            string extraActionDescription = "";
            // The extra action is described at its own configured value, not the card amount, and
            // a newline separates it from the invoke line.
            if (invokeAction.EnableExtraAction)
            {
                extraActionDescription = invokeAction.ExtraBattleAction.GetActionDescription(invokeAction.ExtraActionValue) + "\n";
            }
            return extraActionDescription + Smart.Format(GetRawLocalizedDescription(battleAction), invokeAction.StartingEpicPercentage);
        }
    }
}
