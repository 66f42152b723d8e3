/*
 * Applies an action amount to every active corrupted animal. A serialized DirectPurifyCorruptEnum
 * picks the path. DirectPurify or DirectCorrupt calls CorruptionStats on each enemy directly and
 * forwards the modifier and playSFX, while any other value hands the whole list to the battle
 * action's AreaCastTargetAmount. GetTargets returns that list, and ActivateOmen reads it through
 * the override.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "BattleActionAreaEnemyOmenLogic", menuName = "Data/Battle/Omens System/Omen Logic/BattleActionAreaEnemy Omen Logic")]
    public class BattleActionAreaEnemyOmenLogic : OmenLogic
    {
        #region Enemies
        [Header("Enemies")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        /// <summary>
        /// Chooses between a direct Purify, a direct Corrupt, or the battle action's own area cast.
        /// </summary>
        [SerializeField] private DirectPurifyCorruptEnum directPurifyCorruptEnum;
        #endregion

        #region Main Methods
        public override List<GameObject> GetTargets()
        {
            // Returns the activeCorruptedAnimals field itself, so a caller that changes the
            // returned list changes the one held by the asset.
            return currentCorruptedAnimals.activeCorruptedAnimals;
        }

        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            List<GameObject> enemies = GetTargets();

            if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectPurify)
            {
                // Every listed enemy must carry a CorruptionStats component. Defeated enemies are
                // not filtered out before this loop.
                for (int a = 0; a < enemies.Count; a++)
                {
                    enemies[a].GetComponent<CorruptionStats>().Purify(actionValue, source, corruptionPurifyModifierEnum, playSFX);
                }
            }
            else if (directPurifyCorruptEnum == DirectPurifyCorruptEnum.DirectCorrupt)
            {
                for (int a = 0; a < enemies.Count; a++)
                {
                    enemies[a].GetComponent<CorruptionStats>().Corrupt(actionValue, source, corruptionPurifyModifierEnum, playSFX);
                }
            }
            else
            {
                battleAction.AreaCastTargetAmount(enemies, actionValue, source);
            }
        }
        #endregion
    }
}
