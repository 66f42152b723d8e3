/*
 * Describes an EngineAssaultAction by placing its purify/corrupt step, requested with amount -1,
 * in a where-X phrase whose explanation is this action's raw localized text filled with
 * amountModified.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EngineAssaultCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Hevelius/EngineAssaultCustomDescription", order = 0)]
    public class EngineAssaultCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            EngineAssaultAction engineAssaultAction = battleAction as EngineAssaultAction;
            // The purify/corrupt text is trimmed by RemoveLast before it is embedded in the
            // where-X phrase.
            return Smart.Format(localizationManager.GetLocalizedWhereX(StringExtensions.RemoveLast(engineAssaultAction.PurifyCorruptAction.GetActionDescription(-1)), false,
                Smart.Format(GetRawLocalizedDescription(battleAction), amountModified)));
        }
    }
}
