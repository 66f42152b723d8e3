/*
 * Runs an enemy's battle action with the given amount and the source, and gives it no explicit
 * target.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "EnemyActionLogic_CastAmount", menuName = "Data/Battle/Logics/Enemy Action/Cast Amount")]
    public class EnemyActionLogic_CastAmount : EnemyActionLogic
    {
        public override void ActivateAction(BattleActions.BattleAction battleAction, int actionAmount, GameObject source)
        {
            base.ActivateAction(battleAction, actionAmount, source);

            // Unlike the targeted logics, this one does not check for NO_VALUE; the amount is
            // passed through unchanged.
            battleAction.CastAmount(actionAmount, source);
        }
    }
}
