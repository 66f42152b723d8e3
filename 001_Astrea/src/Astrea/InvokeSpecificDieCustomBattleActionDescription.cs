/*
 * Describes invoking a die with a specific tag. The text is an optional extra-action line, then
 * the localized invoke text filled with the tag name and the amount, then a purge line when the
 * die is destroyed after invoking.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = nameof(InvokeSpecificDieCustomBattleActionDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/" + nameof(InvokeSpecificDieCustomBattleActionDescription))]
    public class InvokeSpecificDieCustomBattleActionDescription : CustomBattleActionDescription
    {
        private const string invokeSpecificDieID = "InvokeSpecificDie";

        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            var invokeSpecificDieAction = battleAction as InvokeAction;
            string  locInvokeSpecificDie = localizationManager.GetLocalizedString(invokeSpecificDieID);
            // When the invoked die is destroyed, or does not stay in the draw pool for the rest of
            // the battle, only the first line of the localized text is kept.
            if (invokeSpecificDieAction.DestroyDieAfterInvoking || invokeSpecificDieAction.InvokedDieWontStayOnDrawPoolForTheRestOfTheBattle)
            {
                locInvokeSpecificDie = locInvokeSpecificDie.Split('\n').First();
            }

            string extraActionDescription = "";
            if (invokeSpecificDieAction.EnableExtraAction)
            {
                extraActionDescription = invokeSpecificDieAction.ExtraBattleAction.GetActionDescription(invokeSpecificDieAction.ExtraActionValue) + "\n";
            }
            // A parsed amount of -2 is shown as 1, and any other value is shown as parsed. The
            // purge line is added only for DestroyDieAfterInvoking, not for the draw-pool flag.
            return extraActionDescription + Smart.Format(locInvokeSpecificDie, invokeSpecificDieAction.SpecificDiceTag.GetTagName(), GetAmountWithoutEquation(amountModified) == -2 ? 1 : GetAmountWithoutEquation(amountModified)) + (invokeSpecificDieAction.DestroyDieAfterInvoking ? "\n" + localizationManager.GetLocalizedString("Purge_D") : "");
        }
    }
}
