/*
 * Aims an enemy's battle action at one randomly chosen active corrupted animal. It casts with the
 * amount unless the amount equals EffectsValues.NO_VALUE.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "EnemyActionLogic_RandomEnemyTarget", menuName = "Data/Battle/Logics/Enemy Action/Random Enemy Target")]
    public class EnemyActionLogic_RandomEnemyTarget : EnemyActionLogic
    {
        [Header("Enemy Units")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        public override void ActivateAction(BattleActions.BattleAction battleAction, int actionAmount, GameObject source)
        {
            base.ActivateAction(battleAction, actionAmount, source);

            GameObject _firstTarget = null;

            _firstTarget = currentCorruptedAnimals.activeCorruptedAnimals.PickRandom(true);

            // NO_VALUE means the action carries no number, so CastTarget is used and actionAmount
            // is not forwarded.
            if (actionAmount == EffectsValues.NO_VALUE)
            {
                battleAction.CastTarget(_firstTarget, source);
            }
            else
            {
                battleAction.CastTargetAmount(_firstTarget, actionAmount, source);
            }
        }
    }
}
