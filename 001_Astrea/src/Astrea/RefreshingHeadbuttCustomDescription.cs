/*
 * Fills the extra slot of the minimum-wave purify description for RefreshingHeadbuttAction with
 * its refresh sub-action's text. That text is requested with EffectsValues.NO_VALUE and trimmed by
 * RemoveLast before it is embedded in the requirement sentence.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;

namespace Astrea
{

    [CreateAssetMenu(fileName = "RefreshingHeadbuttCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/RefreshingHeadbuttCustomDescription", order = 0)]
    public class RefreshingHeadbuttCustomDescription : PurifyMinimunWaveCustomDescription
    {
        protected override string GetExtraActionDescription(BattleAction battleAction, string amountModified)
        {
            RefreshingHeadbuttAction refreshingHeadbuttAction = battleAction as RefreshingHeadbuttAction;
            return refreshingHeadbuttAction.RefreshAction.GetActionDescription(EffectsValues.NO_VALUE).RemoveLast();
        }
    }
}
