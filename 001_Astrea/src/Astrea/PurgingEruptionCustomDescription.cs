/*
 * Describes a PurgingEruptionAction as its effect sub-action's line for EffectAmount, followed by
 * the inherited where-X-times sentence built around the purify sub-action.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PurgingEruptionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Sothis/PurgingEruptionCustomDescription", order = 0)]
    public class PurgingEruptionCustomDescription : WhereXTimesCustomDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            PurgingEruptionAction purgingEruptionAction = battleAction as PurgingEruptionAction;
            // The effect line uses the fixed EffectAmount, so only the purify part reflects
            // amountModified.
            return purgingEruptionAction.EffectAction.GetActionDescription(purgingEruptionAction.EffectAmount) + "\n" + GetActionDescription(amountModified, battleAction, purgingEruptionAction.PurifyAction);
        }
    }
}
