/*
 * Casts an enemy's battle action on every active corrupted animal at once through an area cast, so
 * the caster's own side is the target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "EnemyActionLogic_AllEnemies", menuName = "Data/Battle/Logics/Enemy Action/All Enemies")]
    public class EnemyActionLogic_AllEnemies : EnemyActionLogic
    {
        [Header("Units")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        public override void ActivateAction(BattleActions.BattleAction battleAction, int actionAmount, GameObject source)
        {
            base.ActivateAction(battleAction, actionAmount, source);

            List<GameObject> targets = currentCorruptedAnimals.activeCorruptedAnimals;

            // An amount equal to the NO_VALUE sentinel selects AreaCastTarget; any other value,
            // zero included, goes to AreaCastTargetAmount.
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
