/*
 * Runs an enemy's battle action through BattleAction.Cast, passing only the source and no target.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "EnemyActionLogic_Cast", menuName = "Data/Battle/Logics/Enemy Action/Cast")]
    public class EnemyActionLogic_Cast : EnemyActionLogic
    {
        public override void ActivateAction(BattleActions.BattleAction battleAction, int actionAmount, GameObject source)
        {
            base.ActivateAction(battleAction, actionAmount, source);

            // actionAmount is not used by this logic at all.
            battleAction.Cast(source);
        }
    }
}
