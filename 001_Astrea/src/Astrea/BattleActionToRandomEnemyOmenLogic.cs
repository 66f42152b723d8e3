/*
 * Picks one random enemy that is not defeated and applies the action amount to it. Active
 * corrupted animals are taken through Duplicate, defeated ones are removed, and an empty remainder
 * returns with no effect. DirectPurifyCorruptEnum then selects a direct Purify, a direct Corrupt
 * carrying the modifier, or the battle action's CastTargetAmount on the chosen enemy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToRandomEnemyOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToRandomEnemy Omen Logic")]
    public class BattleActionToRandomEnemyOmenLogic : OmenLogic
    {
        #region Components
        [Header("Units")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        #endregion

        #region Other
        [SerializeField] private bool directPurify = false;
        /// <summary>
        /// Picks a direct Purify, a direct Corrupt, or the battle action's targeted cast for the
        /// chosen enemy.
        /// </summary>
        [SerializeField] private DirectPurifyCorruptEnum directPurifyCorruptEnum;
        #endregion

        #region Main Methods
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            GameObject randomEnemy = null;

            List<GameObject> aliveEnemyList = currentCorruptedAnimals.activeCorruptedAnimals.Duplicate();
            // Defeat is read from CorruptedAnimalCorruptionStats here, while the effects below go
            // through CorruptionStats on the same object, so enemies need the component that
            // answers each call.
            aliveEnemyList.RemoveAll(enemy => enemy.GetComponent<CorruptedAnimalCorruptionStats>().IsDefeated());

            // With, say, two active enemies both defeated, the filtered list is empty and the omen
            // ends before PickRandom.
            if (aliveEnemyList.Count == 0)
            {
                return;
            }

            // Take random life left enemy within the list
            randomEnemy = aliveEnemyList.PickRandom();

            if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectPurify)
            {
                randomEnemy.GetComponent<CorruptionStats>().Purify(actionValue, source);
            }
            else if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectCorrupt)
            {
                randomEnemy.GetComponent<CorruptionStats>().Corrupt(actionValue, source, corruptionPurifyModifierEnum);
            }
            else
            {
                battleAction.CastTargetAmount(randomEnemy, actionValue, source);
            }
        }
        #endregion
    }
}
