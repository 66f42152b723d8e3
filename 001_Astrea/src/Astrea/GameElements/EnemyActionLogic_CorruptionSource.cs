/*
 * Aims an enemy's battle action at the unit that CurrentCorruptedAnimals reports as the corruption
 * source. It casts with or without an amount depending on whether the amount is the NO_VALUE
 * sentinel.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(fileName = "EnemyActionLogic_CorruptionSource", menuName = "Data/Battle/Logics/Enemy Action/Corruption Source Target")]
    public class EnemyActionLogic_CorruptionSource : EnemyActionLogic
    {
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        public override void ActivateAction(BattleActions.BattleAction battleAction, int actionAmount, GameObject source)
        {
            base.ActivateAction(battleAction, actionAmount, source);

            GameObject corruptionSource = currentCorruptedAnimals.GetCorruptionSource();

            // When there is no corruption source, the action is skipped entirely and nothing is
            // cast.
            if (corruptionSource == null)
            {
                return;
            }

            if (actionAmount == EffectsValues.NO_VALUE)
            {
                battleAction.CastTarget(corruptionSource, source);
            }
            else
            {
                battleAction.CastTargetAmount(corruptionSource, actionAmount, source);
            }
        }
    }
}
