/*
 * Gives the short preview text for a ChainedChantingAction: the localized chanting name shown with
 * the action's repeat count, using the chanting key exposed by the linked
 * NonNormalChantingCustomDescription.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ChainedChantingPreviewDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Sothis/ChainedChantingPreviewDescription", order = 0)]
    public class ChainedChantingPreviewDescription : PreviewDescription
    {
        [SerializeField] private NonNormalChantingCustomDescription nonNormalChantingCustomDescription;

        public override string GetCustomPreviewDescription(string amountModified, BattleAction battleAction)
        {
            ChainedChantingAction chainedChantingAction = battleAction as ChainedChantingAction;
            // The count comes from GetTimesAmount on the action, not from amountModified, and the
            // formatted result is trimmed by RemoveLast.
            return StringExtensions.RemoveLast(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedXTimesFormatted(
                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(nonNormalChantingCustomDescription.ChantingID), chainedChantingAction.GetTimesAmount(), ""));
        }
    }
}
