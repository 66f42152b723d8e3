/*
 * Aims an enemy's battle action at one randomly chosen active companion. It uses CastTargetAmount
 * unless the amount is the NO_VALUE sentinel, in which case it uses CastTarget.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "EnemyActionLogic_RandomCompanionTarget", menuName = "Data/Battle/Logics/Enemy Action/Random Companion Target")]
    public class EnemyActionLogic_RandomCompanionTarget : EnemyActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentCompanions currentCompanions;

        public override void ActivateAction(BattleActions.BattleAction battleAction, int actionAmount, GameObject source)
        {
            base.ActivateAction(battleAction, actionAmount, source);

            List<GameObject> targets = currentCompanions.ActiveCompanions;

            // With no active companions nothing is cast, and PickRandom is only called on a list
            // that has at least one entry.
            if (targets.Count > 0)
            {
                GameObject targetToAction = targets.PickRandom(true);

                if (actionAmount == EffectsValues.NO_VALUE)
                {
                    battleAction.CastTarget(targetToAction, source);
                }
                else
                {
                    battleAction.CastTargetAmount(targetToAction, actionAmount, source);
                }
            }
        }
    }
}
