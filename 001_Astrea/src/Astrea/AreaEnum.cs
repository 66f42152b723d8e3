/*
 * An asset that describes one game area: its environment data, a lookup string, an ordered array
 * of levels, and two area-wide battle lists. GetAreaLevels filters the levels by level enum. The
 * other two methods flatten per-level battle lists into one new list. AreaLevel holds the
 * per-level battle counts, flags, locations and battle lists. AreaLevelPart holds only a location
 * array.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Class for controlling the area enum.
    /// </summary>
    [CreateAssetMenu(fileName = "AreaEnum",menuName = "Enums/AreaEnum")]
    public class AreaEnum : ScriptableObject
    {
        #region Inspector fields
        [SerializeField] private AreaEnviromentData areaEnviromentData;
        [SerializeField] private string areaString;
        /// <summary>
        /// Order matters: GetNormalBattleCorruptedAnimalsFromAreaLevelsButBoss treats the last
        /// element as the boss level and leaves it out.
        /// </summary>
        [SerializeField] private AreaLevel[] areaLevels;
        #endregion

        #region Properties
        public AreaEnviromentData AreaEnviromentData => areaEnviromentData;
        public string AreaString => areaString;
        public AreaLevel[] AreaLevels => areaLevels;
        #endregion

        [Header("Battle Setup")]
        public List<BattleCorruptedAnimals> ShuffleBattleCorruptedAnimals = new List<BattleCorruptedAnimals>();

        public List<BattleCorruptedAnimals> ShuffleHardBattleCorruptedAnimals = new List<BattleCorruptedAnimals>();

        #region Methods
        /// <summary>
        /// Gets the area levels.
        /// </summary>
        /// <param name="areaLevelEnum">The area level enum.</param>
        public List<AreaLevel> GetAreaLevels(AreaLevelEnum areaLevelEnum)
        {
            // This local shadows the field, which is why the loop reads this.areaLevels. If no
            // level matches, an empty list is returned. Several levels can share one
            // AreaLevelEnum, and all of them are returned in array order.
            List<AreaLevel> areaLevels = new List<AreaLevel>();

            for(int i = 0; i < this.areaLevels.Length; i++)
                if(this.areaLevels[i].AreaLevelEnum == areaLevelEnum) areaLevels.Add(this.areaLevels[i]);

            return areaLevels;
        }

        /// <summary>
        /// Gets the normal battle corrupted animals from area levels but the boss part.
        /// </summary>
        /// <returns>List<BattleCorruptedAnimals></returns>
        public List<BattleCorruptedAnimals> GetNormalBattleCorruptedAnimalsFromAreaLevelsButBoss()
        {
            List<BattleCorruptedAnimals> battleCorruptedAnimals = new List<BattleCorruptedAnimals>();

            // Length - 1 skips the last level. With 4 levels, indices 0 to 2 are read. With an
            // empty array the bound is -1 and the loop does not run. Only each level's
            // BattleCorruptedAnimals list is read; BattleCorruptedAnimalsHard is not.
            for(int i = 0; i < areaLevels.Length - 1; i++)
                battleCorruptedAnimals.AddRange(areaLevels[i].BattleCorruptedAnimals);

            return battleCorruptedAnimals;
        }

        /// <summary>
        /// Gets all the battle corrupted animals.
        /// </summary>
        /// <returns>List<BattleCorruptedAnimals></returns>
        public List<BattleCorruptedAnimals> GetAllBattleCorruptedAnimals()
        {
            List<BattleCorruptedAnimals> battleCorruptedAnimals = new List<BattleCorruptedAnimals>();

            // Every level, including the last, is read here, but only its normal list. The two
            // area-wide shuffle lists are appended after them. Duplicates are kept.
            for(int i = 0; i < areaLevels.Length; i++)
                battleCorruptedAnimals.AddRange(areaLevels[i].BattleCorruptedAnimals);

            battleCorruptedAnimals.AddRange(ShuffleBattleCorruptedAnimals);
            battleCorruptedAnimals.AddRange(ShuffleHardBattleCorruptedAnimals);

            return battleCorruptedAnimals;
        }
        #endregion
    }

    /// <summary>
    /// Class for controlling the area level.
    /// </summary>
    [System.Serializable]
    public class AreaLevel
    {
        /// <summary>
        /// Matched by GetAreaLevels when callers ask for levels of a given kind.
        /// </summary>
        public AreaLevelEnum AreaLevelEnum;

        [Header("Normal Battles")]
        public int BattleNormalAmount;

        [Header("Hard Battles")]
        [HorizontalLine(2, EColor.Black)]
        public int BattleHardAmount;

        public bool CorruptedOracleBattle;

        [Header("Locations")]
        public Location[] Locations;


        [Header("Custom")]
        public bool Shortcut = false;

        public List<BattleCorruptedAnimals> BattleCorruptedAnimals = new List<BattleCorruptedAnimals>();

        public List<BattleCorruptedAnimals> BattleCorruptedAnimalsHard = new List<BattleCorruptedAnimals>();
    }

    [System.Serializable]
    public class AreaLevelPart
    {
        public Location[] Locations;
    }
}
