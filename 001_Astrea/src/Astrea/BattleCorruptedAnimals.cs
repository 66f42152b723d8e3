/*
 * Holds the enemy line-up for one battle as an asset and answers three questions about it, each by
 * scanning CorruptedAnimals for a flag and returning true on the first hit. When Package is set,
 * the inspector shows a reference to another line-up asset in place of the array, but these
 * queries read only the array.
 */
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    /// <summary>
    /// This class holds all the current battle corrupted animals.
    /// </summary>
    [CreateAssetMenu(fileName = "BattleCorruptedAnimals", menuName = "Data/Battle/Corrupted Animals/Battle Corrupted Animals")]
    public class BattleCorruptedAnimals : ScriptableObject
    {
        [Header("Corrupted Animals")]
        public bool Package = false;

        [HideIf("Package")]
        public CorruptedAnimalData[] CorruptedAnimals;

        [ShowIf("Package")]
        public BattleCorruptedAnimals battleCorruptedAnimalsPackage;

        [Header("Debug")]
        public bool DebugBattle;

        public bool IsCorruptionSourceBattle()
        {
            for (int i = 0; i < CorruptedAnimals.Length; i++)
            {
                if (CorruptedAnimals[i].CorruptionSource)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Both flags must be on the same entry; one entry with CorruptionSource and another with
        /// IgnoreCorruptionSourcePositioning gives false.
        /// </summary>
        public bool IsCorruptionSourceBattleIgnoreCorruptionSourcePositioning()
        {
            for (int i = 0; i < CorruptedAnimals.Length; i++)
            {
                if (CorruptedAnimals[i].CorruptionSource && CorruptedAnimals[i].IgnoreCorruptionSourcePositioning)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsAlwaysSpawnInTheMiddleBattle()
        {
            for (int i = 0; i < CorruptedAnimals.Length; i++)
            {
                if (CorruptedAnimals[i].AlwaysSpawnInTheMiddle)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
