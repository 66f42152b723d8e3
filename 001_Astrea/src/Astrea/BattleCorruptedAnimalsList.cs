/*
 * Keeps the list of battle line-up assets and finds one by name.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    /// <summary>
    /// This class holds all the battle corrupted animals packages.
    /// </summary>
    [CreateAssetMenu(fileName = "BattleCorruptedAnimalsList", menuName = "Data/Battle/Corrupted Animals/BattleCorruptedAnimals List")]
    public class BattleCorruptedAnimalsList : ScriptableObject
    {
        [Header("Corrupted Animals")]
        [SerializeField]
        private List<BattleCorruptedAnimals> enemiesPackages = new List<BattleCorruptedAnimals>();

        public List<BattleCorruptedAnimals> EnemiesPackages => enemiesPackages;

        /// <summary>
        /// The query has its spaces removed and is lowercased, while each asset name is only
        /// lowercased; so "Wolf Pack" matches an asset named WolfPack or wolfpack. The first match
        /// is returned, and null when none matches.
        /// </summary>
        public BattleCorruptedAnimals GetEnemyPackage(string enemyPackageName)
        {
            var toLowerEnemyPackageName = enemyPackageName.Replace(" ", "").ToLower();

            for (int i = 0; i < enemiesPackages.Count; i++)
            {
                if(toLowerEnemyPackageName == enemiesPackages[i].name.ToLower())
                {
                    return enemiesPackages[i];
                }
            }

            return null;
        }
    }
}
