/*
 * Aims an enemy's battle action at one random unit from CurrentActiveUnits. It uses CastTarget
 * when the amount is NO_VALUE and CastTargetAmount otherwise.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "EnemyActionLogic_RandomTarget", menuName = "Data/Battle/Logics/Enemy Action/Random Target")]
    public class EnemyActionLogic_RandomTarget : EnemyActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;

        public override void ActivateAction(BattleActions.BattleAction battleAction, int actionAmount, GameObject source)
        {
            base.ActivateAction(battleAction, actionAmount, source);

            GameObject firstTarget = null;

            firstTarget = GetNormalRandomTarget();

            if (actionAmount == EffectsValues.NO_VALUE)
            {
                battleAction.CastTarget(firstTarget, source);
            }
            else
            {
                battleAction.CastTargetAmount(firstTarget, actionAmount, source);
            }
        }

        /// <summary>
        /// Draws one unit from the current active units, and both cast branches in ActivateAction
        /// use that result.
        /// </summary>
        private GameObject GetNormalRandomTarget()
        {
            return currentActiveUnits.GetCurrentActiveUnits().PickRandom(true);
        }
    }
}
