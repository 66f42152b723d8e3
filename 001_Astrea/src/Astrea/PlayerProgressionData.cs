/*
 * Holds the player's cross-run progression state and the settings used to score it, and most
 * setters save their change through the save system straight away. LoadPlayerProgression restores
 * state at startup. It chooses a full load or a demo-only load depending on whether a saved unlock
 * entry for Moonie exists, then restores which analytics thresholds were already reported.
 * CalculatePlayerProgressionPercentage combines per-character progress, achievements and discovery
 * ratios into one weighted percentage, then reports at most one newly crossed threshold. The bulk
 * unlock, reset and erase helpers iterate the unlockedCharactersDevelopment list, while most
 * queries delegate to the CharactersList asset, often passing the current run character from the
 * AssetsReference singleton.
 */
using GalreNia;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlayerProgressionData", menuName = "Data/PlayerProgressionData")]
    public class PlayerProgressionData : ScriptableObject
    {
        [Header("Characters List")]
        [SerializeField] private CharactersList charactersList;
        [SerializeField] private Character moonieCharacter;
        [SerializeField] private Character cellariusCharacter;
        [SerializeField] private Character orionCharacter;

        [Header("Assets")]
        [SerializeField] private SaveSystem saveSystem;
        [SerializeField] private OmensListsList omensListsList;
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList;
        [SerializeField] private CompanionsListsList companionsListsList;
        [SerializeField] private AllPlayerDicesList allPlayerDicesList;
        [SerializeField] private GameController gameController;
        [SerializeField] private DifficultyLevel anomalyLevel;
        [SerializeField] private DifficultyLevel astreaLevel;
        [SerializeField] private AchievementsList achievementsList;
        /// <summary>
        /// Cleared one by one by EraseStatistics; none of the progression erase helpers touch them.
        /// </summary>
        [SerializeField] private CharacterStatistics[] characterStatistics;

        [Header("First Time Playing Battle Overrides")]
        [SerializeField] private string firstBattleOverrideCorruptedAnimalPackageName;
        [SerializeField] private string secondBattleOverrideCorruptedAnimalPackageName;
        [SerializeField] private string thirdBattleOverrideCorruptedAnimalPackageName;
        [SerializeField] private string thirdBattleHardOverrideCorruptedAnimalPackageName;

        [Header("Progression")]
        [SerializeField] private int astreasHeartReachedPercentage;
        [SerializeField] private int astreaDefeatedPercentage;
        [SerializeField] private int characterLevelUpPercentage;
        [SerializeField] private int achievementsPercentage;
        [SerializeField] private int discoverSystemPercentage;
        [SerializeField] private int anomalyLevelPercentage;
        [SerializeField] private int astreaLevelPercentage;
        [SerializeField] private int hiddenDifficultyLevelsPercentage;

        [Header("Analytics")]
        [SerializeField] private TimerStatistics totalPlaytime;
        /// <summary>
        /// Ordered thresholds for analytics events; their sent flags are reloaded from the save in
        /// LoadPlayerProgression and set in PlayerProgressionPercentageAnalytics.
        /// </summary>
        [SerializeField] private PercentageEventSent[] percentageEventSents;

        [Header("Development Build")]
        [SerializeField] private List<Character> unlockedCharactersDevelopment;

        /// <summary>
        /// Not stored in the asset, so it holds a value only after
        /// CalculatePlayerProgressionPercentage has run in the current session;
        /// ShowNonSerializedField only makes it visible in the inspector.
        /// </summary>
        [NonSerialized][ShowNonSerializedField] public float PlayerProgressionPercentage = 0f;
        /// <summary>
        /// Cleared together with their saved copies by SetFirstTimePlayedDemo the first time the
        /// matching character is played.
        /// </summary>
        [NonSerialized][ShowNonSerializedField] public bool FirstTimePlayingWithMoonieDemo;
        [NonSerialized][ShowNonSerializedField] public bool FirstTimePlayingWithCellariusDemo;

        public CharactersList CharactersList => charactersList;
        public Character MoonieCharacter => moonieCharacter;
        public Character CellariusCharacter => cellariusCharacter;
        public Character OrionCharacter => orionCharacter;
        /// <summary>
        /// Reads the live unlock flag on the Orion asset, so it reflects UnlockOrion immediately.
        /// </summary>
        public bool IsOrionUnlocked => orionCharacter.CharacterProgression.CharacterUnlocked;
        public AchievementsList AchievementsList => achievementsList;
        public string FirstBattleOverrideCorruptedAnimalPackageName => firstBattleOverrideCorruptedAnimalPackageName;
        public string SecondBattleOverrideCorruptedAnimalPackageName => secondBattleOverrideCorruptedAnimalPackageName;
        public string ThirdBattleOverrideCorruptedAnimalPackageName => thirdBattleOverrideCorruptedAnimalPackageName;
        public string ThirdBattleHardOverrideCorruptedAnimalPackageName => thirdBattleHardOverrideCorruptedAnimalPackageName;
        /// <summary>
        /// The int weights are widened to float so callers can mix them with fractional
        /// percentages.
        /// </summary>
        public float AstreasHeartReachedPercentage => astreasHeartReachedPercentage;
        public float AstreaDefeatedPercentage => astreaDefeatedPercentage;
        public float CharacterLevelUpPercentage => characterLevelUpPercentage;
        public float AchievementsPercentage => achievementsPercentage;
        public float DiscoverSystemPercentage => discoverSystemPercentage;
        public float AnomalyLevelPercentage => anomalyLevelPercentage;
        public float AstreaLevelPercentage => astreaLevelPercentage;
        public float HiddenDifficultyLevelsPercentage => hiddenDifficultyLevelsPercentage;



        [Button]
        public void LoadPlayerProgression()
        {
            // A saved unlock entry for Moonie marks a returning player; in a demo only Moonie's
            // and Cellarius's unlock states and the first-time flags are loaded, not the full
            // progression.
            if (saveSystem.HasCharacterUnlockedKey(moonieCharacter))
            {
                if (gameController.IsDemo)
                {
                    saveSystem.LoadCharacterUnlocked(moonieCharacter);
                    saveSystem.LoadCharacterUnlocked(cellariusCharacter);
                    saveSystem.LoadFirstTimePlayingWithMoonieAndCellarius();
                }
                else
                {
                    saveSystem.LoadPlayerProgression();
                }
            }
            else
            {
                // First launch: in a demo the first-time flags are loaded before anything else.
                if (gameController.IsDemo)
                {
                    saveSystem.LoadFirstTimePlayingWithMoonieAndCellarius();
                }

                // Moonie is unlocked and saved before the full load, so the starting character is
                // available on the first run.
                UnlockCharacter(moonieCharacter);

                saveSystem.LoadPlayerProgression();

                // Event demos additionally start with Cellarius unlocked; ordinary demos and full
                // builds do not.
                if (gameController.IsDemo && gameController.IsEventDemo)
                {
                    UnlockCharacter(cellariusCharacter);
                }
            }

            // Runs on every branch, so thresholds already reported in earlier sessions are not
            // reported again.
            for(int i = 0; i < percentageEventSents.Length; i++) 
            {
                percentageEventSents[i].percentageEventSent = saveSystem.LoadIsPercentProgressionEventSent(percentageEventSents[i].percentage);
            }
        }

        /// <summary>
        /// Passing unlock = false locks the character; either way the new state is saved at once.
        /// </summary>
        public void UnlockCharacter(Character character, bool unlock = true)
        {
            character.CharacterProgression.CharacterUnlocked = unlock;
            saveSystem.SaveCharacterUnlocked(character);
        }

        [Button]
        private void UnlockAllCharacters()
        {
            // Unlocks only the characters in the development list, not every character in
            // charactersList.
            for(int i = 0; i < unlockedCharactersDevelopment.Count; i++)
            {
                UnlockCharacter(unlockedCharactersDevelopment[i], true);
            }
        }

        [Button]
        private void LockAllCharacters()
        {
            // Delegates the whole lock to CharactersList; nothing is saved from this method.
            charactersList.LockAllCharacters();
        }

        /// <summary>
        /// Marks the character of the current run, taken from PlayerRunData, and saves that flag.
        /// </summary>
        public void AstreaHeartReachedCurrentCharacter()
        {
            AstreaHeartReached(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter);
        }
        private void AstreaHeartReached(Character character, bool reached = true)
        {
            character.CharacterProgression.AstreaHeartReached = reached;
            saveSystem.SaveCharacterAstreaHeartReached(character);
        }
        /// <summary>
        /// Applies to the development list only and saves each character in turn.
        /// </summary>
        private void SetAllCharactersReachedAstreaHeart(bool reached)
        {
            for(int i = 0; i < unlockedCharactersDevelopment.Count; i++)
            {
                AstreaHeartReached(unlockedCharactersDevelopment[i], reached);
            }
        }
        public bool AllCharactersReachedAstreaHeart()
        {
            return charactersList.AllCharactersReachedAstreaHeart();
        }
        public bool AtLeastOneCharactersReachedAstreaHeart()
        {
            return charactersList.AtLeastOneCharactersReachedAstreaHeart();
        }
        public bool AllCharactersButOrionAndCurrentCharacterReachedAstreaHeart()
        {
            // Orion and the current run character are passed so CharactersList can leave both out
            // of the check.
            return charactersList.AllCharactersButOrionAndCurrentCharacterReachedAstreaHeart(orionCharacter, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter);
        }
        public bool AllCharactersButOrionReachedAstreaHeart()
        {
            return charactersList.AllCharactersButOrionReachedAstreaHeart(orionCharacter);
        }
        public bool NoCharactersReachedAstreaHeart()
        {
            return charactersList.NoCharactersReachedAstreaHeart();
        }
        /// <summary>
        /// Same effect as UnlockCharacter(orionCharacter).
        /// </summary>
        public void UnlockOrion()
        {
            orionCharacter.CharacterProgression.CharacterUnlocked = true;
            saveSystem.SaveCharacterUnlocked(orionCharacter);
        }
        public bool AllCharactersOnMaxLevel()
        {
            return charactersList.AllCharactersOnMaxLevel();
        }
        public bool AllCharactersDefeatedAstrea()
        {
            return charactersList.AllCharactersDefeatedAstrea();
        }
        /// <summary>
        /// The level is applied in memory to every character first, and then a single save call
        /// stores all of them.
        /// </summary>
        public void SetAndSaveAllCharactersCurrentAndUnlockedAstreaLevel(int level)
        {
            charactersList.SetAllCharactersCurrentAndUnlockedAstreaLevel(level);
            saveSystem.SaveCurrentAndUnlockedAstreaLevelAllCharacters();
        }
        public void IncreaseAndSaveAllCharactersUnlockedAnomalyLevelAndAstreaLevel()
        {
            charactersList.IncreaseAllCharactersUnlockedAnomalyLevelAndAstreaLevel();
            saveSystem.SaveUnlockedAnomalyLevelAndAstreaLevelAllCharacters();
        }
        /// <summary>
        /// A flag is cleared and saved only while still true, so later runs with the same character
        /// skip the save; characters other than Moonie and Cellarius are ignored.
        /// </summary>
        public void SetFirstTimePlayedDemo()
        {
            if(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == moonieCharacter)
            {
                if(FirstTimePlayingWithMoonieDemo)
                {
                    FirstTimePlayingWithMoonieDemo = false;
                    saveSystem.SaveFirstTimePlayingWithMoonieDemo();
                }
            }
            else if(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == cellariusCharacter)
            {
                if(FirstTimePlayingWithCellariusDemo)
                {
                    FirstTimePlayingWithCellariusDemo = false;
                    saveSystem.SaveFirstTimePlayingWithCellariusDemo();
                }
            }
        }

        /// <summary>
        /// Rebuilds the percentage from zero on each call, so repeated calls do not accumulate, and
        /// then passes the result to the analytics check.
        /// </summary>
        public void CalculatePlayerProgressionPercentage()
        {
            PlayerProgressionPercentage = 0f;

            for (int i = 0; i < charactersList.charactersList.Length; i++)
            {
                // Entries whose CharacterEnum evaluates true are skipped, both here and in
                // IsAnyCharacterWitUnlockedAnomalyLevelHigherThanMinusOne.
                if (!charactersList.charactersList[i].CharacterEnum)
                {
                    charactersList.charactersList[i].SetCharacterPercentageProgression();
                    // Each counted character's own percentage is refreshed first and then divided
                    // by a fixed 6, so six characters each reporting 60 add 60 in total.
                    PlayerProgressionPercentage += charactersList.charactersList[i].GetCharacterNonNeutralPercentage() / 6;
                }
            }

            // The achievements value from AchievementsList is multiplied by the achievements
            // weight.
            PlayerProgressionPercentage += achievementsList.GetUnlockedAchievementsPercentage() * achievementsPercentage;

            int allPlayerDices = allPlayerDicesList.GetAllPlayerDiceDiscoveredTotal();
            int allPossibleDices = allPlayerDicesList.GetAllPlayerDiceTotalWithoutTutorialAndDebug();

            float blessingDiscoveredAmount = omensListsList.GetBlessingsDiscoveredAmount();
            float blessingsTotal = omensListsList.GetBlessingsTotal();

            float sentinelDiscoveredAmount = companionsListsList.GetSentinelDiscoveredAmount();
            float sentinelsTotal = companionsListsList.GetSentinelTotal();

            // Dice, blessings and sentinels are pooled into one ratio instead of being weighted
            // separately, so a large pool counts more than a small one.
            float currentDiscovered = allPlayerDices + blessingDiscoveredAmount + sentinelDiscoveredAmount;
            float maxDiscovered = allPossibleDices + blessingsTotal + sentinelsTotal;

            // For example, 30 discovered out of 60 possible with a weight of 20 adds 10. If every
            // total is zero, the float division gives NaN, and that value carries into the
            // percentage.
            PlayerProgressionPercentage += currentDiscovered / maxDiscovered * discoverSystemPercentage;

            // The percentage must be complete before this call, because the thresholds are
            // compared against it.
            PlayerProgressionPercentageAnalytics();
        }

        private void PlayerProgressionPercentageAnalytics()
        {
            // No event is sent until an agreement entry exists in the save and it loads as true.
            if(!saveSystem.HasAgreementSaveKey())
            {
                return;
            }

            if (!saveSystem.LoadAgreement())
            {
                return;
            }

            // Thresholds are checked in array order.
            for (int i = 0; i < percentageEventSents.Length; i++)
            {
                // Only the first unsent threshold that has been reached is reported, because the
                // method returns after it. With thresholds 10, 25 and 50, none sent and a
                // percentage of 30, this call reports 10 and a later call reports 25.
                if (percentageEventSents[i].percentage <= PlayerProgressionPercentage && percentageEventSents[i].percentageEventSent == false)
                {
                    // The sent flag is saved before the event is recorded, so later calls and
                    // later sessions skip this threshold.
                    saveSystem.SavePercentProgressionEventSent(true, percentageEventSents[i].percentage);
                    percentageEventSents[i].percentageEventSent = true;

                    // Playtime is reloaded from its statistics data so the event carries the
                    // stored total.
                    totalPlaytime.LoadStatisticsData();
                    float playerProgressionTime = totalPlaytime.data.value;


                    Dictionary<string, object> percentageProgression = new Dictionary<string, object>()
                    {
                        { "PlayerProgressionPercentage", percentageEventSents[i].percentage },
                        { "PlayerProgressionTime", playerProgressionTime },
                    };
                    // The event reports the threshold value, not the exact current percentage.
                    ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK("PlayerProgressionBasedOnPercentage", percentageProgression);

                    // Flushing asks the Unity Analytics service to upload queued events now
                    // instead of waiting for its next scheduled send.
                    Unity.Services.Analytics.AnalyticsService.Instance.Flush();
                    Debug.Log("===== Player Progression Percentage Analytics Flushed =====");

                    return;
                }
            }

        }

        /// <summary>
        /// Passes the current run character so CharactersList can exclude it from the check.
        /// </summary>
        public bool AllCharactersButCurrentDefeatedMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime()
        {
            return charactersList.AllCharactersButCurrentDefeatedMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter);
        }
        /// <summary>
        /// Returns true at the first counted character with any unlocked anomaly level; -1 is the
        /// "none unlocked" value that SetCharacterAnomalyAndAstreaLevel writes on reset. An empty
        /// list gives false.
        /// </summary>
        public bool IsAnyCharacterWitUnlockedAnomalyLevelHigherThanMinusOne()
        {
            for (int i = 0; i < charactersList.charactersList.Length; i++)
            {
                if (!charactersList.charactersList[i].CharacterEnum)
                {
                    if (charactersList.charactersList[i].CharacterProgression.UnlockedAnomalyLevel > -1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        [Button]
        public void ToggleOffAllCharactersAstreaHeartReached()
        {
            // Changes the flags through CharactersList only; this method saves nothing itself.
            charactersList.ToggleAllCharactersAstreaHeartReached(false);
        }
        [Button]
        public void ToggleOnAllCharactersAstreaHeartReached()
        {
            charactersList.ToggleAllCharactersAstreaHeartReached(true);
        }

        [Button]
        public void ResetToZeroAllCharacterXP()
        {
            charactersList.ResetToZeroAllCharacterXP();
        }

        /// <summary>
        /// Brings every character in the development list to full progression and marks all
        /// blessings, dice and sentinels as discovered.
        /// </summary>
        public void UnlockAllProgression()
        {
            UnlockAllCharacters();

            // Every character gets the XP total that Moonie's progression reports from
            // GetXPSumAmount, so Moonie's progression settings decide the amount for all
            // characters.
            SetAllCharactersXP(moonieCharacter.CharacterProgression.GetXPSumAmount());
            SetAllCharactersReachedAstreaHeart(true);
            SetAllCharactersAnomalyAndAstreaLevel(true);
            omensListsList.SetAllBlessingsToDiscovered();
            dicesRewardsListsList.SetAllDiceToDiscovered();
            companionsListsList.SetAllSentinelsDiscovered();
        }

        /// <summary>
        /// Writes and saves the same XP value for every character in the development list.
        /// </summary>
        private void SetAllCharactersXP(int xp)
        {
            for(int i = 0; i < unlockedCharactersDevelopment.Count; i++)
            {
                SetCharacterXP(unlockedCharactersDevelopment[i], xp);
            }
        }

        /// <summary>
        /// The second argument to SaveCharacterXP is passed as true on every call in this class.
        /// </summary>
        private void SetCharacterXP(Character character, int xp)
        {
            character.CharacterProgression.CharacterXP = xp;
            saveSystem.SaveCharacterXP(character, true);
        }

        private void SetAllCharactersAnomalyAndAstreaLevel(bool maxLevel)
        {
            for (int i = 0; i < unlockedCharactersDevelopment.Count; i++)
            {
                SetCharacterAnomalyAndAstreaLevel(unlockedCharactersDevelopment[i], maxLevel);
            }
        }

        /// <summary>
        /// With maxLevel true, unlocks the last difficulty of both tracks and sets every defeat
        /// flag; with false, resets all levels to -1 and clears the flags. The flags are saved,
        /// then StoreCachedFile runs once per character.
        /// </summary>
        private void SetCharacterAnomalyAndAstreaLevel(Character character, bool maxLevel)
        {
            CharacterProgression characterProgression = character.CharacterProgression;

            // The unlocked level is the last index of the difficulty data, so five anomaly levels
            // give 4.
            characterProgression.UnlockedAnomalyLevel = maxLevel ? anomalyLevel.DifficultyLevelDatas.Length - 1 : -1;
            characterProgression.CurrentAnomalyLevel = maxLevel ? 0 : -1;
            saveSystem.SaveCharacterUnlockedAnomalyLevel(character);
            saveSystem.SaveCharacterCurrentAnomalyLevel(character);

            characterProgression.UnlockedAstreaLevel = maxLevel ? astreaLevel.DifficultyLevelDatas.Length - 1 : -1;
            // On max, the current Astrea level starts at 1 while the current anomaly level starts
            // at 0.
            characterProgression.CurrentAstreaLevel = maxLevel ? 1 : -1;
            saveSystem.SaveCharacterUnlockedAstreaLevel(character);
            saveSystem.SaveCharacterCurrentAstreaLevel(character);

            // These flags are saved together below by SaveCharacterDifficultyBools.
            characterProgression.MaxNonHiddenAnomalyLevelDefeated = maxLevel;
            characterProgression.MaxNonHiddenAstreaLevelDefeated = maxLevel;
            characterProgression.MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime = maxLevel;
            characterProgression.AnomalyLevelHiddenDefeated = maxLevel;
            characterProgression.AstreaLevelHiddenDefeated = maxLevel;

            saveSystem.SaveCharacterDifficultyBools(character);

            // Called after all of this character's save calls, so it runs once for each character
            // in the loop.
            saveSystem.StoreCachedFile();
        }

        /// <summary>
        /// Resets the development-list characters to a fresh-start state while keeping Moonie
        /// unlocked, relocks or hides every blessing, die and companion, and clears the saved
        /// "defeated Astrea at least once" flag. Statistics and analytics thresholds are left
        /// untouched; EraseStatistics clears statistics separately.
        /// </summary>
        public void EraseAllProgression()
        {
            // Moonie is skipped so the starting character stays playable after the erase.
            LockAllCharactersButMoonie();

            SetAllCharactersXP(0);
            SetAllCharactersReachedAstreaHeart(false);
            SetAllCharactersAnomalyAndAstreaLevel(false);
            // Each counter is zeroed and saved per character.
            SetAllCharactersFirstChestPicksCounterToZero();

            omensListsList.SetAllBlessingsToUndiscoveredOrLocked();
            dicesRewardsListsList.SetAllDiceToUndiscoveredOrLocked();
            companionsListsList.SetAllCompanionsToUndiscoveredOrLocked();

            // Written directly through the save system instead of through a field on this asset.
            saveSystem.SaveIsDefeatedAstreaAtLeastOnce(false);
        }

        /// <summary>
        /// Locks and saves every development-list character except Moonie; a Moonie that is not in
        /// the list is also left unchanged.
        /// </summary>
        private void LockAllCharactersButMoonie()
        {
            for(int i = 0; i < unlockedCharactersDevelopment.Count; i++)
            {
                if(unlockedCharactersDevelopment[i] != moonieCharacter)
                {
                    UnlockCharacter(unlockedCharactersDevelopment[i], false);
                }
            }
        }

        private void SetAllCharactersFirstChestPicksCounterToZero()
        {
            for(int i = 0; i < unlockedCharactersDevelopment.Count; i++)
            {
                unlockedCharactersDevelopment[i].CharacterProgression.FirstChestPicksCounter = 0;
                saveSystem.SaveCharacterFirstChestPicksCounter(unlockedCharactersDevelopment[i]);
            }
        }

        /// <summary>
        /// Delegates the erase to each CharacterStatistics asset in turn.
        /// </summary>
        public void EraseStatistics()
        {
            for(int i = 0; i < characterStatistics.Length; i++)
            {
                characterStatistics[i].EraseStatistics();
            }
        }
    }

    /// <summary>
    /// Wraps a string list in a serializable class that holds the unlocked characters' identifiers.
    /// </summary>
    [System.Serializable]
    public class UnlockedCharacters
    {
        public List<string> unlockedCharacters = new List<string>();
    }

    /// <summary>
    /// Pairs a progression threshold with whether its analytics event has already been sent.
    /// </summary>
    [System.Serializable]
    public class PercentageEventSent
    {
        public int percentage;
        public bool percentageEventSent;
    }
}
