/*
 * Describes a reshape action by filling the raw description with two values.
 */
using UnityEngine;
using Astrea.BattleActions;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "ReshapeCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Enemy/ReshapeCustomDescription", order = 0)]
    public class ReshapeCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {

            ReshapeAction action = battleAction as ReshapeAction;

            // The first argument is the name of the action being transfigured and the second is
            // ActionValue. amountModified is ignored.
            return Smart.Format(GetRawLocalizedDescription(battleAction), action.ActionToTransfigure.GetActionName(),
                action.ActionValue);
        }
    }

}
