/*
 * Supplies the preview number for a corrupted-anchor action.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "CorruptedAnchorPreviewDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Cellarius/CorruptedAnchorPreviewDescription", order = 0)]
    public class CorruptedAnchorPreviewDescription : PreviewDescription
    {
        public override int GetPreviewAmount(string amountModified, BattleAction battleAction)
        {
            // The preview ignores amountModified and uses the action's current corruption amount.
            // A battleAction that is not a CorruptedAnchorAction leaves the cast null.
            return (battleAction as CorruptedAnchorAction).GetCurrentCorruptionAmount();
        }
    }
}
