/*
 * Writes the AnchorJudgementAction text by putting the purify sub-action's description inside a
 * localized where-X sentence. The X part is this asset's template filled with
 * CorruptionPercentToPurify.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AnchorJudgementCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/AnchorJudgementCustomDescription", order = 0)]
    public class AnchorJudgementCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            AnchorJudgementAction anchorJudgementAction = battleAction as AnchorJudgementAction;

            // The purify line is requested with -1 and then trimmed with RemoveLast before it is
            // embedded in the larger sentence.
            string purifyDescription = anchorJudgementAction.PurifyAction.GetActionDescription(-1);
            purifyDescription = purifyDescription.RemoveLast();

            // Whether amountModified is exactly the string "-1" is passed to GetLocalizedWhereX as
            // its flag argument.
            return localizationManager.GetLocalizedWhereX(purifyDescription, amountModified == "-1", Smart.Format(GetRawLocalizedDescription(battleAction), anchorJudgementAction.CorruptionPercentToPurify));
        }
    }
}
