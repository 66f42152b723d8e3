/*
 * Casts an enemy's battle action on all active companions at once through an area cast, using the
 * version that carries an amount unless the amount is the NO_VALUE sentinel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "EnemyActionLogic_AllCompanions", menuName = "Data/Battle/Logics/Enemy Action/All Companions")]
    public class EnemyActionLogic_AllCompanions : EnemyActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentCompanions currentCompanions;

        public override void ActivateAction(BattleActions.BattleAction battleAction, int actionAmount, GameObject source)
        {
            base.ActivateAction(battleAction, actionAmount, source);

            List<GameObject> targets = currentCompanions.ActiveCompanions;

            // EffectsValues.NO_VALUE marks an action with no numeric amount, so the amount-free
            // AreaCastTarget is used in that case.
            if (actionAmount == EffectsValues.NO_VALUE)
            {
                battleAction.AreaCastTarget(targets, source);
            }
            else
            {
                battleAction.AreaCastTargetAmount(targets, actionAmount, source);
            }
        }
    }
}
