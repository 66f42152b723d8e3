/*
 * Aims an action at the corrupted animal that CurrentCorruptedAnimals reports as most corrupted.
 * An empty active list or a null result returns early with no effect. When directPurify is true,
 * that enemy is purified through its CorruptionStats with the modifier and playSFX; otherwise
 * CastTargetAmount applies the amount to it.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToEnemyWithMostCorruptionOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToEnemyWithMostCorruptionOmenLogic Omen Logic")]
    public class BattleActionToEnemyWithMostCorruptionOmenLogic : OmenLogic
    {
        #region Components
        [Header("Units")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        #endregion

        #region Other
        /// <summary>
        /// True skips the battle action and purifies the chosen enemy directly. There is no
        /// direct-corrupt choice in this class.
        /// </summary>
        [SerializeField] private bool directPurify = false;
        #endregion

        #region Main Methods
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            if (currentCorruptedAnimals.activeCorruptedAnimals.Count == 0)
            {
                return;
            }

            GameObject mostCorruptionEnemy = null;

            mostCorruptionEnemy = currentCorruptedAnimals.GetEnemyWithMostCorruption();

            // A second guard, for when the list has entries but the search still yields no enemy.
            if (mostCorruptionEnemy == null)
            {
                return;
            }

            if (directPurify == true)
            {
                mostCorruptionEnemy.GetComponent<CorruptionStats>().Purify(actionValue, source, corruptionPurifyModifierEnum, playSFX);
            }
            else
            {
                battleAction.CastTargetAmount(mostCorruptionEnemy, actionValue, source);
            }
        }
        #endregion
    }
}
