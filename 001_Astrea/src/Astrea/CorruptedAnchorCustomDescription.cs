/*
 * Describes a corrupted-anchor action by placing the wrapped corrupt action's text into a "where
 * X" localized sentence.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "CorruptedAnchorCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Enemy/CorruptedAnchorCustomDescription", order = 0)]
    public class CorruptedAnchorCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            // The inner description is built with amount -1 and trimmed with RemoveLast. The
            // amountModified argument is not used here.
            string corruptAction = (battleAction as CorruptedAnchorAction).CorruptAction.GetActionDescription(-1).RemoveLast();
            // The combined sentence is built from the raw localized description of this action.
            return localizationManager.GetLocalizedWhereX(corruptAction, false, GetRawLocalizedDescription(battleAction));
        }

    }
}
