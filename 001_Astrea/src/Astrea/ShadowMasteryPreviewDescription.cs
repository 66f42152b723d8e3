/*
 * Builds the preview text for the shadow-mastery action. It describes the self-doom action at the
 * computed doom amount plus one, with its last character dropped, then adds a localized purify
 * line using the action's purify amount for 0.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = nameof(ShadowMasteryPreviewDescription), menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Moonie/" + nameof(ShadowMasteryPreviewDescription))]
    public class ShadowMasteryPreviewDescription : PreviewDescription
    {
        public override string GetCustomPreviewDescription(string amountModified, BattleAction battleAction)
        {
            var shadowMasteryAction = battleAction as ShadowMasteryAction;
            string purifyDescription = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Purify_D"), shadowMasteryAction.GetPurifyAmount(0));
            // For example, a computed doom amount of 2 is described as 3.
            return shadowMasteryAction.PlayerSelfDoomAction.GetActionDescription(shadowMasteryAction.GetDoomAmount(GetAmountWithoutEquation(amountModified)) + 1).RemoveLast() + "\n" + purifyDescription;
        }
    }
}
