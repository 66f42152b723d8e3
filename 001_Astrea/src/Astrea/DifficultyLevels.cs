/*
 * Holds two difficulty level assets, one for the anomaly area and one for Astrea's heart, and
 * forwards each query to whichever one matches the map's current position. Every public getter
 * except GetDifficultyLevelsAmountWithoutHidden goes through GetCurrentAreaDifficultyLevel, so
 * results follow MapHandler.IsOnAstreasHeart at the moment of the call; nothing is cached here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DifficultyLevels", menuName = "Data/DifficultyLevels/DifficultyLevels")]
    public class DifficultyLevels : ScriptableObject
    {
        [Header("Difficulty Level Datas")]
        [SerializeField] private DifficultyLevel anomalyLevel = null;
        [SerializeField] private DifficultyLevel astreaLevel = null;
        
        [Header("Assets")]
        [SerializeField] private MapHandler mapHandler = null;

        public float GetCurrentDifficultyLevelIncreaseMaxCorruptionPercentage()
        {
            return GetCurrentAreaDifficultyLevel().GetDifficultyLevelIncreaseMaxCorruptionPercentage();
        }

        public List<StartingEffect> GetCurrentDifficultyLevelStartingEffects(CorruptedAnimalData corruptedAnimalData, bool startOfBattle)
        {
            return GetCurrentAreaDifficultyLevel().GetDifficultyLevelStartingEffects(corruptedAnimalData, startOfBattle);
        }
        
        /// <returns>
        /// Highest index of the modification in enemies based on difficulty level. -1 if none.
        /// (-1 = Base)
        /// </returns>
        public int GetCurrentDifficultyLevelModifyEnemiesHighestIndex()
        {
            return GetCurrentAreaDifficultyLevel().GetDifficultyLevelModifyEnemiesHighestIndex();
        }
        
        public List<OmenLogicActionFace> GetCurrentDifficultyLevelOnShuffleDicePoolAction()
        {
            return GetCurrentAreaDifficultyLevel().GetDifficultyLevelOnShuffleDicePoolAction();
        }

        /// <summary>
        /// Chooses astreaLevel while the map reports being on Astrea's heart and anomalyLevel
        /// otherwise, so both fields must be assigned for queries to work in either area.
        /// </summary>
        private DifficultyLevel GetCurrentAreaDifficultyLevel()
        {
            return mapHandler.IsOnAstreasHeart ? astreaLevel : anomalyLevel;
        }

        /// <returns>
        /// Returns difficulty level amount, without hidden one.
        /// </returns>
        public int GetDifficultyLevelsAmountWithoutHidden(bool getAnomalyLevel)
        {
            // Unlike the other getters, the caller picks the area: true reads anomalyLevel and
            // false reads astreaLevel, whatever the map's current position is.
            return getAnomalyLevel ? anomalyLevel.MaxNonHiddenLevel : astreaLevel.MaxNonHiddenLevel;
        }

        public bool IsCurrentDifficultyLevelIncreasesCostsActive()
        {
            return GetCurrentAreaDifficultyLevel().IsIncreaseCostsDifficultyLevelActive();
        }

        public bool IsCurrentDifficultyLevelLessAccessibleDestroy()
        {
            return GetCurrentAreaDifficultyLevel().IsLessAccessibleDestroyDifficultyLevelActive();
        }
    }
}
