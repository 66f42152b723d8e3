/*
 * Makes the preview number for a chanting action equal to the action's own PurifyAmount, ignoring
 * amountModified; the action passed in must be a ChantingAction.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ChantingPreviewDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Sothis/ChantingPreviewDescription", order = 0)]
    public class ChantingPreviewDescription : PreviewDescription
    {
        public override int GetPreviewAmount(string amountModified, BattleAction battleAction)
        {
            return (battleAction as ChantingAction).PurifyAmount();
        }
    }
}
