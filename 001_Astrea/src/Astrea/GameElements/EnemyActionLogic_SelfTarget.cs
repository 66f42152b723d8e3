/*
 * Makes an enemy's battle action target the enemy that casts it, with or without an amount
 * depending on the NO_VALUE sentinel.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "EnemyActionLogic_SelfTarget", menuName = "Data/Battle/Logics/Enemy Action/Self Target")]
    public class EnemyActionLogic_SelfTarget : EnemyActionLogic
    {
        public override void ActivateAction(BattleActions.BattleAction battleAction, int actionAmount, GameObject source)
        {
            base.ActivateAction(battleAction, actionAmount, source);

            if (actionAmount == EffectsValues.NO_VALUE)
            {
                // source is passed as both the target and the caster.
                battleAction.CastTarget(source, source);
            }
            else
            {
                battleAction.CastTargetAmount(source, actionAmount, source);
            }
        }
    }
}
