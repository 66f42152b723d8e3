/*
 * Custom star beam description: formats the base class's raw text with the action's star shard
 * amount as {0}. The action is cast with as, so it must be a StarBeamAction.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "StarBeamCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/StarBeamCustomDescription", order = 0)]
    public class StarBeamCustomDescription : PurifyCorruptWithMultiplierCustomDescription
    {

        protected override string GetRawLocalizedDescription(BattleActions.BattleAction battleAction)
        {
            BattleActions.StarBeamAction starBeamAction = battleAction as BattleActions.StarBeamAction;
            return Smart.Format(base.GetRawLocalizedDescription(battleAction), starBeamAction.StarShardsAmount);
        }
    }
}
