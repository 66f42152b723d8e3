/*
 * Describes one enemy type as an asset: its name key, animation, dice, sound and joystick data,
 * and lists of corruption values picked by difficulty or area. GetStartingCorruption and
 * GetMaxOverCorruption pick an entry by index and fall back to the last entry when the index runs
 * past the end of the list, so a list may be shorter than the number of levels. Corruption source
 * enemies can also carry a list of minions, each pairing an enemy type with an amount.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    /// <summary>
    /// This class holds all the corrupted animals' information.
    /// </summary>
    [CreateAssetMenu(fileName = "Corrupted Animal Data", menuName = "Data/Battle/Corrupted Animals/Corrupted Animal Data")]
    public class CorruptedAnimalData : ScriptableObject
    {
        [Header("Corrupted Animal Name")]
        public string CorruptedAnimalName;

        [Header("Animation")]
        public AnimationData AnimationData;

        [Header("Corruption")]
        [HorizontalLine(2, EColor.Black)]
        public List<RangedInt> StartingCorruptionList = new List<RangedInt>();

        [Header("Over Corruption")]
        public List<int> MaxOverCorruptionList = new List<int>();
        public List<OverCorruptionAction> OverCorruptionActionList = new List<OverCorruptionAction>();

        [Header("Starting Effects")]
        public List<StartingEffectsList> StartingEffectsList = new List<StartingEffectsList>();

        [Header("Dice")]
        [HorizontalLine(2, EColor.Black)]
        public List<Dice> DiceList = new List<Dice>();

        [Header("Units Misc Data")]
        public bool EnableUnitsMiscData;
        [ShowIf("EnableUnitsMiscData")]
        public UnitsMiscData UnitsMiscData;

        [Header("SFX")]
        [SerializeField]
        public EnemySFXData EnemySFXData;

        public bool EventHealth;

        [Header("Corruption Source")]
        [HorizontalLine(2, EColor.Black)]
        public bool CorruptionSource;
        public bool IgnoreCorruptionSourcePositioning;
        [ShowIf("CorruptionSource")]
        public int CorruptionSourceWithMinion;

        [ShowIf("CorruptionSource")]
        public List<Minion> Minions = new List<Minion>();

        public bool Minion;
        public bool AlwaysSpawnInTheMiddle;

        [HideInInspector]
        public bool MissingSomething;

        [Header("Joystick")]
        [HorizontalLine(2, EColor.Black)]
        [SerializeField]
        public UnitDetailJoystickInput unitDetailJoystickInput;

        public string GetLocalizedName()
        {
            // The localization key is CorruptedAnimalName with "_N" added to the end.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(CorruptedAnimalName + "_N");
        }

        /// <summary>
        /// True only when there is more than one starting corruption entry and the enemy does not
        /// use EventHealth.
        /// </summary>
        public bool IgnoreAnomalyLevelStartingCorruptionModifier => StartingCorruptionList.Count > 1 && !EventHealth;

        /// <summary>
        /// EventHealth enemies are indexed by area and all others by the difficulty index. With
        /// three entries, an index of 5 returns the last entry (index 2), while an index of 1
        /// returns the second entry. The RangedInt created first is replaced on every path before
        /// it is returned.
        /// </summary>
        public RangedInt GetStartingCorruption(int currentDifficultyLevelModifyEnemiesHighestIndex, int currentAreaIndex)
        {
            RangedInt startingCorruption = new RangedInt();

            if (EventHealth)
            {
                if (StartingCorruptionList.Count > currentAreaIndex)
                {
                    startingCorruption = StartingCorruptionList[currentAreaIndex];
                }
                else
                {
                    startingCorruption = StartingCorruptionList.Last();
                }

                return startingCorruption;
            }

            if (StartingCorruptionList.Count > currentDifficultyLevelModifyEnemiesHighestIndex)
            {
                startingCorruption = StartingCorruptionList[currentDifficultyLevelModifyEnemiesHighestIndex];
            }
            else
            {
                startingCorruption = StartingCorruptionList.Last();
            }

            return startingCorruption;
        }

        public int GetMaxOverCorruption(int currentDifficultyLevelModifyEnemiesHighestIndex)
        {
            int maxOverCorruption = 0;

            // Same fallback as the starting corruption lookup: an index past the end returns the
            // last entry, so a one-entry list serves every level.
            if (MaxOverCorruptionList.Count > currentDifficultyLevelModifyEnemiesHighestIndex)
            {
                maxOverCorruption = MaxOverCorruptionList[currentDifficultyLevelModifyEnemiesHighestIndex];
            }
            else
            {
                maxOverCorruption = MaxOverCorruptionList.Last();
            }

            return maxOverCorruption;
        }
    }

    /// <summary>
    /// Serializable so that minion entries can be edited inside the enemy asset; the constructor
    /// sets both fields from its arguments.
    /// </summary>
    [System.Serializable]
    public class Minion
    {
        public int MinionAmount;
        public CorruptedAnimalData MinionData;

        public Minion(CorruptedAnimalData MinionData, int MinionAmount)
        {
            this.MinionData = MinionData;
            this.MinionAmount = MinionAmount;
        }
    }
}
