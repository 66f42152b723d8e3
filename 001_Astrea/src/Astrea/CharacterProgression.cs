/*
 * Holds one character's level unlock table and its saved progression state, and derives from them
 * what is still locked and a weighted completion percentage. The locked-content queries compare
 * the level from characterLevelTable with indexes into characterLevelUnlockables, and every entry
 * at or above the current level counts as locked. SetCharacterPercentageProgression rebuilds
 * CharacterProgressionPercentage by adding GetCharacterNonNeutralPercentage to the achievement and
 * discovery ratios, each scaled by a weight from playerProgressionData. The public fields under
 * Character Progression are runtime state that other code, such as CharactersList, writes
 * directly.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CharacterProgression", menuName = "Data/Characters/CharacterProgression")]
    public class CharacterProgression : ScriptableObject
    {
        /// <summary>
        /// Entry i counts as unlocked once the character level exceeds i, so level 0 leaves every
        /// entry locked.
        /// </summary>
        [Header("Character Levels")]
        [SerializeField] private CharacterLevelUnlockables[] characterLevelUnlockables;

        [Header("Assets")]
        [SerializeField] private CharacterLevelTable characterLevelTable;

        [Header("First Check Picks")]
        [SerializeField] private bool enableFirstChestPicksStrings = false;
        [SerializeField, ShowIf(nameof(enableFirstChestPicksStrings))] private FirstChestPicksString[] firstChestPicksStrings;

        [Header("Character Percentage Progression")]
        [SerializeField] private PlayerProgressionData playerProgressionData;
        [SerializeField] private AchievementsList achievementsList;
        [SerializeField] private DifficultyLevels difficultyLevels;
        [SerializeField] private AllPlayerDicesList allPlayerDicesList;
        [SerializeField] private OmensListsList omensListsList;
        [SerializeField] private CompanionsListsList companionsListsList;

        [Header("Character Progression")]
        public bool CharacterUnlocked = false;
        /// <summary>
        /// Total accumulated XP rather than XP within the current level. GetCharacterCurrentLevelXP
        /// hands it to the level table, and GetCharacterNonNeutralPercentage divides it by
        /// GetXPSumAmount.
        /// </summary>
        public int CharacterXP = 0;
        public bool AstreaHeartReached = false;
        public int CurrentAnomalyLevel = 0;
        /// <summary>
        /// An unlocked level of -1 or 0 counts as no progress in GetCharacterNonNeutralPercentage;
        /// above that, the unlocked level minus one is used.
        /// </summary>
        public int UnlockedAnomalyLevel = 0;
        public int CurrentAstreaLevel = 0;
        public int UnlockedAstreaLevel = 0;
        public bool MaxNonHiddenAnomalyLevelDefeated = false;
        public bool MaxNonHiddenAstreaLevelDefeated = false;
        public bool MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime = false;
        public bool AnomalyLevelHiddenDefeated = false;
        public bool AstreaLevelHiddenDefeated = false;
        public int FirstChestPicksCounter = 0;
        public float CharacterProgressionPercentage = 0;
        public List<int> AnomalyLevelsDefeated;
        public List<int> AstreaLevelsDefeated;

        public CharacterLevelUnlockables[] CharacterLevelUnlockables { get => characterLevelUnlockables; }
        public bool EnableFirstChestPicksStrings { get => enableFirstChestPicksStrings; }
        public FirstChestPicksString[] FirstChestPicksStrings { get => firstChestPicksStrings; }

        public int GetCharacterLevel(Character character) => characterLevelTable.GetCharacterLevel(character);

        public int GetCharacterCurrentLevelXP(int characterLevel) => characterLevelTable.GetCharacterCurrentLevelXP(characterLevel, CharacterXP);

        public int GetCharacterNextLevelXP(int characterLevel) => characterLevelTable.GetCharacterNextLevelXP(characterLevel);

        /// <summary>
        /// Collects faces from every unlockable entry at index characterLevel or above, skipping
        /// positions listed in that entry's diceFacesToIgnoreLock. With four entries and level 2,
        /// entries 2 and 3 are scanned; if entry 2 has faces A, B and C with ignore list [1], then
        /// A and C are added. A level at or past the array length returns an empty list.
        /// </summary>
        public List<DiceFace> GetLockedDiceFaces(Character character)
        {
            var lockedDiceFaces = new List<DiceFace>();

            int characterLevel = GetCharacterLevel(character);
            if (characterLevel < characterLevelUnlockables.Length)
            {

                for (int i = 0; i < characterLevelUnlockables.Length; i++)
                {
                    if (i >= characterLevel)
                    {
                        for (int j = 0; j < characterLevelUnlockables[i].diceFaces.Length; j++)
                        {
                            if (!characterLevelUnlockables[i].diceFacesToIgnoreLock.Contains(j))
                            {
                                lockedDiceFaces.Add(characterLevelUnlockables[i].diceFaces[j]);
                            }
                        }
                    }
                }
            }

            return lockedDiceFaces;
        }

        /// <summary>
        /// Uses the same level rule as GetLockedDiceFaces, but adds every name of each locked entry
        /// with no ignore list.
        /// </summary>
        public List<string> GetLockedDiceNames(Character character)
        {
            var lockedDiceNames = new List<string>();

            int characterLevel = GetCharacterLevel(character);
            if (characterLevel < characterLevelUnlockables.Length)
            {

                for (int i = 0; i < characterLevelUnlockables.Length; i++)
                {
                    if (i >= characterLevel)
                    {
                        lockedDiceNames.AddRange(characterLevelUnlockables[i].diceNames);
                    }
                }
            }

            return lockedDiceNames;
        }

        /// <summary>
        /// Uses the same level rule, collecting every OmenData of each locked entry.
        /// </summary>
        public List<OmenData> GetLockedOmenDatas(Character character)
        {
            var lockedOmenDatas = new List<OmenData>();

            int characterLevel = GetCharacterLevel(character);
            if (characterLevel < characterLevelUnlockables.Length)
            {

                for (int i = 0; i < characterLevelUnlockables.Length; i++)
                {
                    if (i >= characterLevel)
                    {
                        lockedOmenDatas.AddRange(characterLevelUnlockables[i].omenDatas);
                    }
                }
            }

            return lockedOmenDatas;
        }

        /// <summary>
        /// Returns the first entry among indexes 0 to characterLevel-1 that has unlockCharacter
        /// set, or null. With level 3, entries 0, 1 and 2 are checked; with level 0 the loop breaks
        /// at once and null is returned.
        /// </summary>
        public CharacterLevelUnlockables GetCharacterLevelUnlockablesUnlockCharacterOnCurrentOrLowerLevels(int characterLevel)
        {
            for (int i = 0; i < characterLevelUnlockables.Length; i++)
            {
                if (i > characterLevel - 1)
                {
                    break;
                }

                if (characterLevelUnlockables[i].unlockCharacter)
                {
                    return characterLevelUnlockables[i];
                }
            }

            return null;
        }

        public int GetXPSumAmount()
        {
            return characterLevelTable.GetXPSumAmount();
        }

        /// <summary>
        /// Starts from zero on each call instead of accumulating, so it can be called repeatedly.
        /// The discovery ratio pools dice, blessings and sentinels into one fraction: 10 of 20
        /// dice, 3 of 5 blessings and 2 of 5 sentinels give 15/30 = 0.5 times
        /// DiscoverSystemPercentage.
        /// </summary>
        public void SetCharacterPercentageProgression(Character character)
        {
            CharacterProgressionPercentage = 0;

            // NON NEUTRAL
            CharacterProgressionPercentage += GetCharacterNonNeutralPercentage(character);

            // ACHIEVEMENTS
            float achievementsPercentage = achievementsList.GetCharacterUnlockedAchievementsPercentage(character);
            CharacterProgressionPercentage += (achievementsPercentage * playerProgressionData.AchievementsPercentage);

            // DISCOVER SYSTEM
            int allPlayerDiceDiscoveredFromCharacterTotal = allPlayerDicesList.GetAllPlayerDiceDiscoveredFromCharacterTotal(character);
            int allPlayerDiceFromCharacterTotalWithoutTutorialAndDebug = allPlayerDicesList.GetAllPlayerDiceFromCharacterTotalWithoutTutorialAndDebug(character);
            float blessingDiscoveredAmount = omensListsList.GetCharacterBlessingsDiscoveredAmount(character);
            int blessingAmount = omensListsList.GetOmensList(character).OmenDatas.Count;
            float sentinelDiscoveredAmount = companionsListsList.GetCharacterSentinelDiscoveredAmount(character);
            int sentinelAmount = companionsListsList.GetCompanionsList(character).Companions.Count;

            float diceDividend = (allPlayerDiceDiscoveredFromCharacterTotal + blessingDiscoveredAmount + sentinelDiscoveredAmount);
            float diceDivisor = (allPlayerDiceFromCharacterTotalWithoutTutorialAndDebug + blessingAmount + sentinelAmount);
            // Both operands are float, so a zero divisor yields infinity or NaN rather than an
            // exception.
            CharacterProgressionPercentage += ((diceDividend / diceDivisor) * playerProgressionData.DiscoverSystemPercentage);
        }

        /// <summary>
        /// Adds fixed bonuses for reaching the heart, for the hero achievement and for each hidden
        /// level defeated, plus three scaled fractions for XP, anomaly level and Astrea level.
        /// Apart from the character's hero achievement, it reads only this object's state.
        /// </summary>
        public float GetCharacterNonNeutralPercentage(Character character)
        {
            float percentage = 0;

            // ASTREA'S HEART REACHED
            if (AstreaHeartReached)
            {
                percentage += playerProgressionData.AstreasHeartReachedPercentage;
            }

            // DEFEATED ASTREA
            if (character.CharacterAchievement.HeroAchievementData.IsUnlocked())
            {
                percentage += playerProgressionData.AstreaDefeatedPercentage;
            }

            // CHARACTER LEVEL UP
            float characterXPPercentage = (float)CharacterXP / GetXPSumAmount();
            percentage += (characterXPPercentage * playerProgressionData.CharacterLevelUpPercentage);

            // ANOMALY
            int difficultyLevelsAmountWithoutHidden = difficultyLevels.GetDifficultyLevelsAmountWithoutHidden(true);
            int anomalyLevel = -1;
            if (UnlockedAnomalyLevel == -1 || UnlockedAnomalyLevel == 0)
            {
                anomalyLevel = 0;
            }
            else
            {
                if (MaxNonHiddenAnomalyLevelDefeated)
                {
                    anomalyLevel = difficultyLevelsAmountWithoutHidden;
                }
                else
                {
                    anomalyLevel = UnlockedAnomalyLevel - 1;
                }
            }

            float anomalyLevelPercentage = (float)anomalyLevel / difficultyLevelsAmountWithoutHidden;
            percentage += (anomalyLevelPercentage * playerProgressionData.AnomalyLevelPercentage);

            // ASTREA
            int difficultyLevelsAmountWithoutHiddenForAstrea = difficultyLevels.GetDifficultyLevelsAmountWithoutHidden(false);
            int currentAstreaLevel = -1;
            if (UnlockedAstreaLevel == -1 || UnlockedAstreaLevel == 0)
            {
                currentAstreaLevel = 0;
            }
            else
            {
                if (MaxNonHiddenAstreaLevelDefeated)
                {
                    currentAstreaLevel = difficultyLevelsAmountWithoutHiddenForAstrea;
                }
                else
                {
                    currentAstreaLevel = UnlockedAstreaLevel - 1;
                }
            }

            float astreaLevelPercentage = (float)currentAstreaLevel / difficultyLevelsAmountWithoutHiddenForAstrea;
            percentage += (astreaLevelPercentage * playerProgressionData.AstreaLevelPercentage);

            // ANOMALY HIDDEN LEVEL
            if (AnomalyLevelHiddenDefeated)
            {
                // Both hidden levels share the same weight, so each one defeated adds it once.
                percentage += playerProgressionData.HiddenDifficultyLevelsPercentage;
            }

            // ASTREA HIDDEN LEVEL
            if (AstreaLevelHiddenDefeated)
            {
                percentage += playerProgressionData.HiddenDifficultyLevelsPercentage;
            }

            return percentage;
        }
    }
}
