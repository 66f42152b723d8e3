/*
 * Casts an enemy's battle action as an area cast on every unit that CurrentActiveUnits reports. It
 * uses the amount variant unless the amount is NO_VALUE, and it also exposes that same target
 * source to callers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "EnemyActionLogic_AllTargets", menuName = "Data/Battle/Logics/Enemy Action/All Targets")]
    public class EnemyActionLogic_AllTargets : EnemyActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;

        public override void ActivateAction(BattleActions.BattleAction battleAction, int actionAmount, GameObject source)
        {
            base.ActivateAction(battleAction, actionAmount, source);

            List<GameObject> targets = currentActiveUnits.GetCurrentActiveUnits();

            if (actionAmount == EffectsValues.NO_VALUE)
            {
                battleAction.AreaCastTarget(targets, source);
            }
            else
            {
                battleAction.AreaCastTargetAmount(targets, actionAmount, source);
            }
        }

        /// <summary>
        /// Returns what GetCurrentActiveUnits gives at call time, which is the same source
        /// ActivateAction hits, so callers can see who an area action will affect.
        /// </summary>
        public override List<GameObject> GetActionTargets()
        {
            return currentActiveUnits.GetCurrentActiveUnits();
        }
    }
}
