/*
 * Aims an action at the corrupted animal that CurrentCorruptedAnimals reports as least corrupted.
 * An empty active list or a null result ends the call with no effect. With directPurify set, that
 * enemy's CorruptionStats is purified directly with the modifier and playSFX; otherwise the battle
 * action casts its amount at the enemy.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToEnemyWithLowestCorruptionOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToEnemyWithLowestCorruption Omen Logic")]
    public class BattleActionToEnemyWithLowestCorruptionOmenLogic : OmenLogic
    {
        #region Components
        [Header("Units")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        #endregion

        #region Other
        /// <summary>
        /// True bypasses the battle action and purifies directly. This class has no direct-corrupt
        /// option.
        /// </summary>
        [SerializeField] private bool directPurify = false;
        #endregion

        #region Main Methods
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            // Checked before the search, so a battle with no active enemies returns before
            // GetEnemyWithLowestCorruption runs.
            if (currentCorruptedAnimals.activeCorruptedAnimals.Count == 0)
            {
                return;
            }

            GameObject lowestCorruptionEnemy = null;

            lowestCorruptionEnemy = currentCorruptedAnimals.GetEnemyWithLowestCorruption();

            if (lowestCorruptionEnemy == null)
            {
                return;
            }

            if (directPurify == true)
            {
                lowestCorruptionEnemy.GetComponent<CorruptionStats>().Purify(actionValue, source, corruptionPurifyModifierEnum, playSFX);
            }
            else
            {
                battleAction.CastTargetAmount(lowestCorruptionEnemy, actionValue, source);
            }
        }
        #endregion
    }
}
