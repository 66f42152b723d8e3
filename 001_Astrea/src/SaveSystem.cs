/*
 * A Unity ScriptableObject asset through which the game persists its state with the ES3
 * serializer. Run state, progression, tutorial flags, achievements, statistics and most options
 * are written into an in-memory ES3 cache file. They reach disk only when StoreCachedFile raises a
 * flag and PerformSave, hooked to late update by Initialize, stores the cache once for that frame.
 * Audio, resolution, screen mode, vsync, fps and quality options go to a separate PlayerPrefs
 * location instead. CreateCache and CreatePlayerPrefs must run before the matching key methods,
 * because each key method passes the settings object those two create. Runtime objects are saved
 * as name-based records, usually JSON strings, and rebuilt by looking the names up in asset lists.
 * Per-character keys are formed by prefixing a character name to a fixed suffix.
 */
using System;
using System.Collections.Generic;
using Astrea;
using Astrea.BattleActions;
using Astrea.RunModifiers;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(menuName = "Tools/SaveSystem")]
public class SaveSystem : ScriptableObject
{
    private static readonly AGLog<SaveSystem> Log = new AGLog<SaveSystem>();
    
    // We have a max limit of 10 file writes in under 60 seconds for switch to allow game suspension and resuming back without the need of reseting suspension list
    // If we go over this rate we are screwed...
    private static DateTime[] fileWriteCallTimes = new DateTime[SWITCH_FILE_WRITE_LIMIT];
    /// <summary>
    /// Slot that the next write timestamp goes into, so the newest timestamp sits at index - 1
    /// (wrapping to 9 when this is 0). Every update advances it modulo the array length, which
    /// keeps it in 0..9.
    /// </summary>
    private static int fileWriteCallTimesIndex = 0;
    /// <summary>
    /// Until the first admitted request sets this, TryStartFileWriteOperations admits a batch
    /// without counting recent writes.
    /// </summary>
    private static bool fileWriteCallTimesInitialized = false;

    /// <summary>
    /// The main file name. SaveFileNameDemo derives the demo name from it, and the shown ES3 calls
    /// that take no path use ES3's default file rather than this constant.
    /// </summary>
    private const string saveFileName = "SaveFile.sav";
    /// <summary>
    /// Passed to ES3.DeleteFile in DeleteFile so the backup is removed together with the main file.
    /// </summary>
    private const string saveBackupFileName = "SaveFile.sav.bac";

    [Header("Auto Save Feedback")]
    [SerializeField] private VoidEvent OnStartSave;
    [SerializeField] private VoidEvent OnStopSave;

    /// <summary>
    /// Null until CreateCache runs, and null again after ClearCache. Every cache-backed key method
    /// passes it to ES3, so those methods depend on CreateCache having been called.
    /// </summary>
    private ES3Settings cacheES3Settings;
    private const string PlatformSlotName = "ES3Data";
    /// <summary>
    /// Set by CreatePlayerPrefs. Every *OnPlayerPrefs helper passes it to ES3, so those helpers
    /// depend on CreatePlayerPrefs having run first.
    /// </summary>
    private ES3Settings playerPrefsES3Settings;
    private const int SWITCH_FILE_WRITE_LIMIT = 10;
    /// <summary>
    /// Set by StoreCachedFile, SaveSettings and SaveStatistics. PerformSave clears it after the
    /// cache has been stored.
    /// </summary>
    private bool saveGameRequested;
    /// <summary>
    /// Set by the PlayerPrefs save and delete helpers. PerformSave clears it without issuing any
    /// write of its own.
    /// </summary>
    private bool saveConfigRequested;

    /// <summary>
    /// Key strings are stored verbatim in the save data. Changing any value in this block makes
    /// data already saved under the old key unreachable.
    /// </summary>
    private const string runSeedSaveString = "RunSeedSave";

    [Header("Map Save")]
    [SerializeField] private MapHandler mapHandler;
    private const string mapPlayerTrackerSaveString = "MapPlayerTrackerSave";
    private const string onBattleSaveString = "OnBattleSave";
    private const string mapHistorySaveString = "MapHistorySave";
    /// <summary>
    /// The data object of this list is cleared and refilled from JSON by LoadRepeatedEvents.
    /// </summary>
    [SerializeField] private RepeatedEventsList repeatedEventsList;
    private const string repeatedEventsString = "repeatedEvents";

    [Header("Player Run Save")]
    [SerializeField] private CharactersList charactersList;
    [SerializeField] private PlayerScoreXPData playerScoreXPData;
    [SerializeField] private ScoreXPItemDataList scoreXPItemDataList;
    [SerializeField] private GottatinkeremallAchievementData gottatinkeremallAchievementData;
    /// <summary>
    /// Saved and loaded only when the current character asset is named "Orion".
    /// ResetActiveStarIndexIntReference sets it back to 0.
    /// </summary>
    [SerializeField] private IntReference activeStarIndexIntReference;
    private const string lastRunTotalTimeSaveString = "LastRunTotalTimeSave";
    private const string currentHeartsSaveString = "CurrentHeartsSave";
    private const string currentMaxHeartsSaveString = "CurrentMaxHeartsSave";
    private const string currentGoldSaveString = "CurrentGoldSave";
    private const string sentinelShopRewardTimesVisitedSaveString = "SentinelShopRewardTimesVisitedSave";
    private const string destroyDiceShopItemBoughtSaveString = "DestroyDiceShopItemBoughtCounterSave";
    private const string duplicateDiceShopItemBoughtSaveString = "DuplicateDiceShopItemBoughtSave";
    private const string highestPurificationSaveString = "HighestPurification";
    private const string diceFacesForgedAmountSaveString = "DiceFacesForgedAmount";
    private const string diceDestroyedAmountSaveString = "DiceDestroyedAmount";
    private const string diceDuplicatedAmountSaveString = "DiceDuplicatedAmount";
    private const string virtuesUsedAmountSaveString = "VirtuesUsedAmount";
    private const string astreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhaseSaveString = "AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhaseSave";
    private const string HiddenAnomalyLevelSecondBossPackageNameSaveString = "HiddenAnomalyLevelSecondBossPackageName";
    private const string hiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBossSaveString = "HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss";
    private const string characterSaveString = "CharacterSave";
    private const string scoreXPItemDatasSaveString = "ScoreXPItemDatasSave";
    private const string heartsSacrificedCounterSaveString = "HeartsSacrificedCounterSave";
    private const string heartsLostOnBattleCounterSaveString = "HeartsLostOnBattleCounterSave";
    private const string currentRunAnomalyLevelSaveString = "CurrentRunAnomalyLevelSave";
    private const string currentRunAstreaLevelSaveString = "CurrentRunAstreaLevelSave";
    private const string orionCurrentActiveOrbSaveString = "OrionCurrentActiveOrb";
    private const string starShardsSpentAmountSaveString = "StarShardsSpentAmountSave";
    private const string gottatinkeremallCompanionsCollectedListSaveString = "GottatinkeremallCompanionsCollectedListSave";
    private const string isDailyRunSaveString = "IsDailyRunSave";

    [Header("Dice Inventory Save")]
    [SerializeField] private PlayerDiceInventoryData dicePool;
    [SerializeField] private AllPlayerDicesList allPlayerDicesList;
    [SerializeField] private BattleActionsList battleActionsList;
    private const string diceInventorySaveString = "DiceInventorySave";

    [Header("Companion Save")]
    [SerializeField] private CurrentCompanions currentCompanions;
    [SerializeField] private CompanionsListsList companionsListsList;
    [SerializeField] private EffectsList effectsList;
    private const string companionSaveString = "CompanionsSave";

    [Header("Omen Save")]
    [SerializeField] private PlayerCurrentOmens playerCurrentOmens;
    [SerializeField] private OmensListsList omensListsList;
    private const string omenSaveString = "OmensSave";

    [Header("Runes Save")]
    [SerializeField] private PlayerCurrentRunes playerCurrentRunes;
    private const string runesSaveString = "RunesSave";
    private const string DiceAlreadyDraftedStartOfTheRun = "DiceDraftedStartOfTunRun";
    /// <summary>
    /// The four customization strings below are suffixes. Callers append them to a character name,
    /// so each character keeps its own entries. The plain key holds the chosen setup, and the
    /// Battle key holds the copy a run loads.
    /// </summary>
    private const string modifiersRunCustomizationString = "ModifiersRunCustomizationString";
    private const string modifiersRunCustomizationBattleString = "ModifiersRunCustomizationBattleString";
    private const string virtuesRunCustomizationString = "VirtuesRunCustomizationString";
    private const string virtuesRunCustomizationBattleString = "VirtuesRunCustomizationBattleString";

    [Header("Tutorial Save")]
    private const string playedTutorial = "PlayedTutorial";
    private const string sentinelTutorialWarningPlayed = "SentinelTutorialWarningActivated";
    private const string sentinelShopTutorialShowed = "SentinelShopTutorialShowed";
    private const string passedTroughSentinelShopFirstTime = "PassedTroughSentinelShopFirstTime";
    private const string chapterMuteTutorialShowed = "ChapterMuteTutorialShowed";

    [Header("Player Progression Save")]
    [SerializeField] private PlayerProgressionData playerProgressionData;
    /// <summary>
    /// Read for IsDemo, which changes the character unlock key, and for IsDailyRun, which is stored
    /// with the run.
    /// </summary>
    [SerializeField] private GameController gameController;
    private const string xpSaveString = "XPSave";
    private const string astreaHeartReachedSaveString = "AstreaHeartReachedSave";
    private const string currentAnomalyLevelSaveString = "CurrentAnomalyLevelSave";
    private const string unlockedAnomalyLevelSaveString = "UnlockedAnomalyLevelSave";
    private const string currentAstreaLevelSaveString = "CurrentAstreaLevelSave";
    private const string unlockedAstreaLevelSaveString = "UnlockedAstreaLevelSave";
    private const string anomalyLevelsDefeatedSaveString = "AnomalyLevelsDefeated";
    private const string astreaLevelsDefeatedSaveString = "AstreaLevelsDefeated";
    private const string maxNonHiddenAnomalyLevelDefeatedSaveString = "MaxNonHiddenAnomalyLevelDefeated";
    private const string maxNonHiddenAstreaLevelDefeatedSaveString = "MaxNonHiddenAstreaLevelDefeated";
    private const string maxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString = "MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime";
    private const string anomalyLevelHiddenDefeatedSaveString = "AnomalyLevelHiddenDefeated";
    private const string astreaLevelHiddenDefeatedSaveString = "AstreaLevelHiddenDefeated";
    private const string firstChestPicksCounterSaveString = "firstChestPicksCounterSave";
    private const string defeatedAstreaAtLeastOnceSaveString = "DefeatedAstreaAtLeastOnceSave";
    private const string percentProgressionEventSentSaveString = "PercentProgressionEventSent";
    private const string firstTimePlayingWithMoonieDemoSaveString = "FirstTimePlayingWithMoonieSaveString";
    private const string firstTimePlayingWithCellariusDemoSaveString = "FirstTimePlayingWithCellariusDemoSaveString";
    /// <summary>
    /// Owns the DiscoveredDice name list that is loaded, saved and edited below.
    /// </summary>
    [SerializeField] private DicesRewardsListsList dicesRewardsListsList;
    private const string discoveredDiceSaveString = "DiscoveredDiceSave";
    private const string discoveredBlessingsSaveString = "DiscoveredBlessingsSave";
    private const string discoveredSentinelsSaveString = "DiscoveredSentinelsSave";

    [Header("Achievements")]
    private const string unlockedAchievementsSaveString = "UnlockedAchievementsSave";
    [SerializeField] private AchievementsList achievementsList;

    [Header("Run Stats")]
    [SerializeField] private RunStatsData runStatsData;
    private const string runStatsSaveString = "RunStatsSave";

    /// <summary>
    /// Volume, mute, resolution, screen mode, fps, vsync and quality keys are used with the
    /// PlayerPrefs location. The remaining settings keys below are stored in the cache file like
    /// run data.
    /// </summary>
    private const string masterVolumeSaveString = "MasterVolumeSave";
    private const string masterMuteSaveString = "MasterMuteSave";
    private const string bgmVolumeSaveString = "BGMVolumeSave";
    private const string bgmMuteSaveString = "BGMMuteSave";
    private const string sfxVolumeSaveString = "SFXVolumeSave";
    private const string sfxMuteSaveString = "SFXMuteSave";
    private const string resolutionWidthSaveString = "ResolutionWidthSave";
    private const string resolutionHeightSaveString = "ResolutionHeightSave";
    private const string screenModeString = "ScreenModeSave";
    private const string languageString = "LanguageSave";
    private const string fpsIndexSaveString = "FpsSave";
    private const string vsyncSaveString = "VSyncSave";
    private const string qualitySaveString = "QualitySave";
    private const string runTimerSettingString = "RunTimerSettingSave";
    private const string disableRewardAnimationsSettingString = "DisableRewardAnimationsSave";
    private const string battleSpeedSettingString = "BattleSpeedSave";
    private const string noDiceRollingSettingString = "NoDiceRollingSave";
    private const string screenShakeSaveString = "ScreenshakeSave";
    private const string disableVFXSettingString = "DisableVFXSettingSave";
    private const string controlsString = "ControlsSave";
    private const string agreementString = "AgreementSave";
    private const string introductionCutsceneString = "IntroductionCutsceneSave";
    /// <summary>
    /// Mod set suffixes, appended to a character name. Each set type has a Selection key and a
    /// Battle key, each holding a struct with a published id and a set id.
    /// </summary>
    private const string modVirtuesSetSelectionString = "ModVirtuesSetSelectionString";
    private const string modVirtuesSetBattleString = "ModVirtuesSetBattleString";
    private const string modStarterDiceSetSelectionString = "ModStarterDiceSetSelectionString";
    private const string modStarterDiceSetBattleString = "ModStarterDiceSetBattleString";
    private const string modBlessingsSetSelectionString = "ModBlessingsSetSelectionString";
    private const string modBlessingsSetBattleString = "ModBlessingsSetBattleString";
    private const string modSentinelsSetSelectionString = "ModSentinelsSetSelectionString";
    private const string modSentinelsSetBattleString = "ModSentinelsSetBattleString";

    public string SaveFileName => saveFileName;
    /// <summary>
    /// Built by text replacement: "SaveFile.sav".Replace(".sav", "Demo.sav") gives
    /// "SaveFileDemo.sav".
    /// </summary>
    public string SaveFileNameDemo => saveFileName.Replace(".sav", "Demo.sav");
    public string SaveBackupFileName => saveBackupFileName;
    /// <summary>
    /// Raises the start event without saving anything, for callers that run their own save steps
    /// between this and RaiseOnStopSaveEvent.
    /// </summary>
    public void RaiseOnStarSaveEvent()
    {
        OnStartSave.Raise();
    }
    
    public void RaiseOnStopSaveEvent()
    {
        OnStopSave.Raise();
    }

    //////////////////////////////////////////////////////////////////////////////////////////////
    // CACHE
    //////////////////////////////////////////////////////////////////////////////////////////////

    public bool HasCache
    {
        // True once CreateCache has run and ClearCache has not run since. It says nothing about
        // whether the cache holds any keys.
        get
        {
            return cacheES3Settings != null;
        }
    }

    /// <summary>
    /// Marks every ring-buffer slot as DateTime.MinValue so that every slot counts as older than 60
    /// seconds, then hooks PerformSave into late update. A second call subscribes PerformSave
    /// again; the extra invocation in a frame finds both flags already cleared and does nothing.
    /// </summary>
    public void Initialize()
    {
        for (int i = 0; i < fileWriteCallTimes.Length; i++)
        {
            fileWriteCallTimes[i] = DateTime.MinValue;
        }
        KFMonoBehaviourCallbackHooks.Instance.OnLateUpdateDelegate += PerformSave;
    }

    /// <summary>
    /// Runs once per late update. However many StoreCachedFile requests arrive in a frame, they
    /// collapse into at most one ES3.StoreCachedFile here.
    /// </summary>
    private void PerformSave()
    {
        if(saveGameRequested || saveConfigRequested)
        {
            if(saveGameRequested)
            {
                // The flag is cleared only after the store returns, so if the store throws, the
                // flag stays set and the next late update tries again.
                StoredCachedFileInternal();
                saveGameRequested = false;
            }
            
            if(saveConfigRequested)
            {
                saveConfigRequested = false;
            }
        }
    }

    /// <summary>
    /// Rate check for file writes: admits a batch of operationCount writes if fewer than
    /// SWITCH_FILE_WRITE_LIMIT timestamps fall within the last 60 seconds, and records
    /// operationCount new timestamps when it admits one. A rejected request records nothing and
    /// returns false.
    /// </summary>
    private bool TryStartFileWriteOperations(int operationCount)
    {
        var now = DateTime.UtcNow;
        
        // Special case if file hasn't been loaded we can allow one full saving session of data but need to integrate it in the fileWriteTimes table directly
        if(!fileWriteCallTimesInitialized)
        {
            fileWriteCallTimesInitialized = true;
            // Records one timestamp per operation, wrapping around the ring. A count above 10
            // wraps onto this batch's own earlier slots, and a count of 0 records nothing yet
            // still returns true.
            for (int i = 0; i < operationCount; i++)
            {
                fileWriteCallTimes[fileWriteCallTimesIndex] = now;
                fileWriteCallTimesIndex = (fileWriteCallTimesIndex + 1) % fileWriteCallTimes.Length;
            }
            return true;
        }

        int numOfCallsWithin60Seconds = 0;
        // Starts at the newest timestamp, one slot behind the write index. Example: with index 0
        // it starts at slot 9.
        int startIndx = fileWriteCallTimesIndex - 1;
        if(startIndx < 0)
        {
            startIndx += fileWriteCallTimes.Length;
        }
        int indx = startIndx;

        // Walks from newest to oldest and stops at the first timestamp older than 60 seconds,
        // since everything behind it is older still. The do-while visits each of the 10 slots at
        // most once, so the count is capped at 10. Example: index 3, with slots 2, 1, 0 and 9
        // written 5, 20, 40 and 70 seconds ago, gives a count of 3 and stops at slot 9.
        do
        {
            // Check the time difference of the current time vs last X calls.
            // This will give us a count of how many calls have been made in the last 60 seconds
            if((now - fileWriteCallTimes[indx]).TotalSeconds > 60)
            {
                break;
            }
            
            numOfCallsWithin60Seconds++;
            
            indx--;
            if(indx < 0)
            {
                indx += fileWriteCallTimes.Length;
            }
        } while(indx != startIndx);

        // Allow calls if less calls within 60 seconds has been made than the switch restriction limit
        if(numOfCallsWithin60Seconds < SWITCH_FILE_WRITE_LIMIT)
        {
            fileWriteCallTimesInitialized = true;
            for (int i = 0; i < operationCount; i++)
            {
                fileWriteCallTimes[fileWriteCallTimesIndex] = now;
                fileWriteCallTimesIndex = (fileWriteCallTimesIndex + 1) % fileWriteCallTimes.Length;
            }
            
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Re-stamps the newest numberOfTimes slots with the current time, walking backwards from index
    /// - 1, without moving the write index. This pushes already-recorded writes forward so that
    /// they count within the 60-second window for longer. A value of 0 or below changes nothing,
    /// and a value above 10 revisits slots.
    /// </summary>
    private void UpdateLastFileWriteTimes(int numberOfTimes)
    {
        int indx = fileWriteCallTimesIndex - 1;
        if(indx < 0)
        {
            indx += fileWriteCallTimes.Length;
        }
        while(numberOfTimes > 0)
        {
            fileWriteCallTimes[indx] = DateTime.UtcNow;
            indx--;
            if(indx < 0)
            {
                indx += fileWriteCallTimes.Length;
            }
            numberOfTimes--;
        }
    }
    
    //////////////////////////////////////////////////////////////////////////////////////////////
    // FILE SETTINGS
    //////////////////////////////////////////////////////////////////////////////////////////////

    /*
     *  - Used for critical files where we want more protection against data corruption
     *  - If the main file Json data has broken extra backup will be used and backup file is transformed to main data
     */
    public bool TryToRestoreBackupFile()
    {
        if (ES3.RestoreBackup(ES3Settings.defaultSettings.path))
        {
            return true;
        }
        return false;
    }

    #region RUN_DATA
    
    /// <summary>
    /// Writes only into the in-memory cache. With saveAndStoreCache true it merely raises the store
    /// flag, so several such calls in one frame end in a single disk write at late update.
    /// </summary>
    private void SaveKey<T>(string key, T objectToSave, bool saveAndStoreCache = false)
    {
        ES3.Save<T>(key, objectToSave, cacheES3Settings);
        if(saveAndStoreCache)
        {
            StoreCachedFile();
        }
    }
    
    /// <summary>
    /// Removes the key from the cache and also from the default file on disk. The key is gone from
    /// the file at once, and a later store of the cache cannot write it back.
    /// </summary>
    private void DeleteKey(string key)
    {
        ES3.DeleteKey(key, cacheES3Settings);
        ES3.DeleteKey(key);
    }

    /// <summary>
    /// Overload without a default: ES3 raises an error when the key is absent. This is why the Has*
    /// methods below exist, and why the run-modifier load tests the key first.
    /// </summary>
    private T LoadKey<T>(string key)
    {
        return ES3.Load<T>(key, cacheES3Settings);;
    }

    /// <summary>
    /// Returns defaultValue when the cache has no such key, which is how most loads below fall back
    /// to a fresh state.
    /// </summary>
    private T LoadKey<T>(string key, T defaultValue)
    {
        return ES3.Load<T>(key, defaultValue, cacheES3Settings);
    }
    
    /// <summary>
    /// Looks only at the cache, so a key written straight to disk by other code, or a store still
    /// pending, is judged by what the cache holds.
    /// </summary>
    public bool HasKey(string key)
    {
        return ES3.KeyExists(key, cacheES3Settings);
    }

    public ES3Settings GetCache()
    {
        return cacheES3Settings;
    }

    [Button]
    public void CreateCache()
    {
        ES3.CacheFile();
        cacheES3Settings = new ES3Settings(ES3.Location.Cache);
    }

    /// <summary>
    /// Drops only the reference to the settings object. HasCache then reports false, and
    /// cache-backed key methods receive null settings until CreateCache runs again.
    /// </summary>
    public void ClearCache()
    {
        cacheES3Settings = null;
    }

    [Button]
    public void StoreCachedFile()
    {
        saveGameRequested = true;
    }
    
    /// <summary>
    /// Writes the cache to disk immediately, bypassing the per-frame batching. PerformSave uses it,
    /// and it is public for callers that need the write now.
    /// </summary>
    public void StoredCachedFileInternal()
    {
        ES3.StoreCachedFile();
    }

    private void SaveKeyOnPlayerPrefs<T>(string key, T objectToSave)
    {
        // The value goes straight to the PlayerPrefs location; the raised flag does not make
        // PerformSave issue any further write.
        ES3.Save<T>(key, objectToSave, playerPrefsES3Settings);
        saveConfigRequested = true;
    }

    private void DeleteKeyOnPlayerPrefs(string key)
    {
        ES3.DeleteKey(key, playerPrefsES3Settings);
        
        saveConfigRequested = true;
    }

    private T LoadKeyOnPlayerPrefs<T>(string key)
    {
        // Same error-on-missing behaviour as LoadKey without a default, which is why the
        // resolution, screen mode, fps and quality loads come with Has* checks.
        return ES3.Load<T>(key, playerPrefsES3Settings);
    }

    private T LoadKeyOnPlayerPrefs<T>(string key, T defaultValue)
    {
        return ES3.Load<T>(key, defaultValue, playerPrefsES3Settings);
    }
    
    public bool HasKeyOnPlayerPrefs(string key)
    {
        return ES3.KeyExists(key, playerPrefsES3Settings);
    }

    /// <summary>
    /// Must run before any of the PlayerPrefs-backed settings methods, since they all pass this
    /// settings object.
    /// </summary>
    public void CreatePlayerPrefs()
    {
        playerPrefsES3Settings = new ES3Settings(ES3.Location.PlayerPrefs) ;
    }
    [Button]
    public void StoreBackupFile()
    {
        ES3.CreateBackup();
    }
    
    [Button]
    public void DeleteFile()
    {
        // The in-memory cache and the backup are wiped along with the file. Otherwise a later store
        // would rewrite the deleted data, or the next start would restore it from the backup.
        if(cacheES3Settings != null)
        {
            // Deleting through the cache settings clears the in-memory copy, so a pending store
            // has nothing old to write back.
            ES3.DeleteFile(cacheES3Settings);
        }
        ES3.DeleteFile();
        ES3.DeleteFile(saveBackupFileName);
    }
    
    #endregion RUN_DATA


    #region PLAYER_RUN
    
    // NOTE Run Stuff for Start & Load
    
    public void SaveRunData()
    {
        // Each Save* call below writes only into the cache. SavePlayerRun's inner SaveGold(true)
        // and SaveCurrentCharacter(true) only set the flag, so the whole batch still ends in one
        // disk write at the next late update. Repeated events are not part of this batch;
        // SaveMapPlayerTrackerRepeatedEvents writes them.
        OnStartSave.Raise();
        SaveRunSeed(false);
        SaveMapPlayerTrackerMapHistory();
        SavePlayerRun();
        SaveDiceInventory();
        SaveCompanion();
        SaveOmen();
        SaveRunes();
        
        // StoreCachedFile Separately because it was running into issues where inbetween frames omens and companions could wipe out changes done when saving a run
        // Specially when going between rewards and chests in the shop
        
        StoreCachedFile();

        OnStopSave.Raise();
    }
    
    /// <summary>
    /// Same pattern as SaveRunData with a smaller set: no seed, map or runes, and a single store
    /// request at the end.
    /// </summary>
    public void SaveDiceInventoryCompanionOmenPlayerRun()
    {
        OnStartSave.Raise();
        
        SavePlayerRun();
        SaveDiceInventory();
        SaveCompanion();
        SaveOmen();
        StoreCachedFile();
    
        OnStopSave.Raise();
    }

    /// <summary>
    /// SaveGold(true) raises the store flag, and the omen data written just before goes to disk in
    /// the same cache store.
    /// </summary>
    public void SaveOmenAndGold()
    {
        OnStartSave.Raise();

        SaveOmen();
        SaveGold(true);

        OnStopSave.Raise();
    }

    /// <summary>
    /// Writes three keys into the cache without requesting a store or raising feedback events. They
    /// reach disk with the next store that some later call requests.
    /// </summary>
    public void AstreaFirstPhaseBattleWonSave()
    {
        SaveAstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase();
        SaveScoreXPItemDatas();
        SaveMapHistory(false);
    }
    
    /// <summary>
    /// Same pattern as AstreaFirstPhaseBattleWonSave: cache writes only, with no store request.
    /// </summary>
    public void HiddenAnomalyLevelFirstBossDefeatedSave()
    {
        SaveHiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss();
        SaveScoreXPItemDatas();
        SaveMapHistory(false);
    }

    [Button]
    public void LoadRunData()
    {
        LoadMapPlayerTrackerAndMapHistoryAndRepeatedEvents();
        LoadPlayerRun();
        LoadDiceInventory();
        LoadCompanion();
        LoadOmen();
        LoadRunes();
        LoadRunModifiers();
    }

    // NOTE Run Seed stuff

    // NOTE Minimal variables needed for a game to load
    
    // NOTE seed = last played seed / next seed to be played. No spoilers on the map!
    public void SaveRunSeed(bool saveAndStoreCache)
    {
        // The seed is taken from PlayerRunStats.GetSeed and stored as is. Its presence is what
        // HasRunSeedKey reports.
        SaveKey(runSeedSaveString, AssetsReference.Instance.PlayerRunStats.GetSeed(), saveAndStoreCache);
    }

    public void LoadRunSeed()
    {
        // Uses the overload without a default, so the seed key has to exist; HasRunSeedKey tells
        // whether it does.
        AssetsReference.Instance.PlayerRunStats.RunSeedIntReference.SetValue(LoadKey<int>(runSeedSaveString));
    }


    // Minimal variables needed for a game to save and continue
    public void DeleteRunSeedSave(bool savingFeedback)
    {
        if(savingFeedback)
        {
            OnStartSave.Raise();
        }

        DeleteKey(runSeedSaveString);
        if(savingFeedback)
        {
            OnStopSave.Raise();
        }
    }

    public bool HasRunSeedKey()
    {
        // Checks the cache, so CreateCache must have run for a saved seed to be seen.
        return HasKey(runSeedSaveString);
    }
    
   

    // NOTE Map Stuff
    private void SaveMapPlayerTrackerMapHistory()
    {
        // Neither write requests a store; SaveRunData follows these with a single StoreCachedFile.
        SaveMapPlayerTracker(false, false);
        SaveMapHistory(false);
    }

    public void SaveMapPlayerTrackerRepeatedEvents()
    {
        // Raises feedback for the tracker write, but neither write requests a store, so both wait
        // for a later store request.
        SaveMapPlayerTracker(true, false);
        SaveRepeatedEvents(false);
    }
    

    public void SaveMapPlayerTracker(bool saveFeedback, bool saveAndStoreCache)
    {
        if(saveFeedback)
        {
            OnStartSave.Raise();
        }

        // JsonUtility serializes the tracker's fields to a string, and that string is what the key
        // holds.
        var mapPlayerTrackerAsJson = JsonUtility.ToJson(mapHandler.MapPlayerTracker);

        SaveKey(mapPlayerTrackerSaveString, mapPlayerTrackerAsJson, saveAndStoreCache);
        if(saveFeedback)
        {
            OnStopSave.Raise();
        }
    }

    private void LoadMapPlayerTrackerAndMapHistoryAndRepeatedEvents()
    {
        LoadMapPlayerTracker();
        LoadMapHistory();
        LoadRepeatedEvents();
    }
    
    private void LoadMapPlayerTracker()
    {
        // FromJsonOverwrite fills the existing tracker object in place rather than replacing it,
        // so references held elsewhere stay valid. Fields missing from the saved JSON keep their
        // current values.
        JsonUtility.FromJsonOverwrite(LoadKey<string>(mapPlayerTrackerSaveString, ""), mapHandler.MapPlayerTracker);
    }

    [Button]
    public void LoadMapHistory()
    {
        // Also overwrites in place. The saved JSON must match the shape SaveMapHistory produced
        // from the same AreaDatas object.
        JsonUtility.FromJsonOverwrite(LoadKey<string>(mapHistorySaveString, ""), mapHandler.MapHistory.AreaDatas);
    }

    public void SaveMapHistory(bool saveAndStoreCache)
    {
        var mapHistoryAsJson = JsonUtility.ToJson(mapHandler.MapHistory.AreaDatas);
        SaveKey(mapHistorySaveString, mapHistoryAsJson, saveAndStoreCache);
    }
    
    public void SaveOnBattle(bool value)
    {
        // Requests a store right away, unlike most run writes, so the flag reaches disk at the
        // next late update.
        SaveKey(onBattleSaveString, value, true);
    }
    
    public bool IsOnBattle()
    {
        // A missing key reads as false, meaning not in battle.
        return LoadKey<bool>(onBattleSaveString, false);
    }

    public void SaveRepeatedEvents(bool saveAndStoreCache)
    {
        var repeatedEventsDataAsJson = JsonUtility.ToJson(repeatedEventsList.data);
        SaveKey(repeatedEventsString, repeatedEventsDataAsJson, saveAndStoreCache);
    }

    private void LoadRepeatedEvents()
    {
        // Clearing first means that if the saved JSON carries no value list, the list ends up
        // empty instead of holding entries left from an earlier run.
        repeatedEventsList.data.value.Clear();
        JsonUtility.FromJsonOverwrite(LoadKey<string>(repeatedEventsString, ""), repeatedEventsList.data);
    }

    // NOTE Player Run Stuff
    private void SavePlayerRun()
    {
        SaveLastRunTotalTime();
        SaveKey(currentHeartsSaveString, AssetsReference.Instance.PlayerRunData.CurrentPlayerHearts);
        SaveKey(currentMaxHeartsSaveString, AssetsReference.Instance.PlayerRunData.CurrentPlayerMaxHearts);
        SaveGold(true);
        SaveKey(sentinelShopRewardTimesVisitedSaveString, AssetsReference.Instance.PlayerRunData.SentinelShopOrRewardTimesVisitedCounter);
        SaveKey(destroyDiceShopItemBoughtSaveString, AssetsReference.Instance.PlayerRunData.DestroyDiceShopItemBoughtCounter);
        SaveKey(duplicateDiceShopItemBoughtSaveString, AssetsReference.Instance.PlayerRunData.DuplicateDiceShopItemBoughtCounter);
        SaveCurrentCharacter(true);
        SaveScoreXPItemDatas();
        SaveKey(heartsSacrificedCounterSaveString, playerScoreXPData.HeartsSacrificedCounter);
        SaveKey(heartsLostOnBattleCounterSaveString, playerScoreXPData.HeartsLostOnBattleCounter);
        SaveKey(currentRunAnomalyLevelSaveString, AssetsReference.Instance.PlayerRunData.CurrentRunAnomalyLevel);
        SaveKey(currentRunAstreaLevelSaveString, AssetsReference.Instance.PlayerRunData.CurrentRunAstreaLevel);
        
        // Keyed on the asset name "Orion". For other characters the orb key is left as it was,
        // neither written nor deleted.
        if(AssetsReference.Instance.PlayerRunData.CurrentCharacter.name == "Orion")
        {
            SaveKey(orionCurrentActiveOrbSaveString, activeStarIndexIntReference.Value);
        }
        
        SaveKey(highestPurificationSaveString, AssetsReference.Instance.PlayerRunData.HighestPurification);
        SaveKey(diceFacesForgedAmountSaveString, AssetsReference.Instance.PlayerRunData.DiceFacesForgedAmount);
        SaveKey(diceDestroyedAmountSaveString, AssetsReference.Instance.PlayerRunData.DiceDestroyedAmount);
        SaveKey(diceDuplicatedAmountSaveString, AssetsReference.Instance.PlayerRunData.DiceDuplicatedAmount);
        SaveKey(virtuesUsedAmountSaveString, AssetsReference.Instance.PlayerRunData.VirtuesUsedAmount);
        SaveKey(starShardsSpentAmountSaveString, AssetsReference.Instance.PlayerRunData.StarShardsSpentAmount);
        
        // Written only while the list has entries and the achievement is still locked. Otherwise
        // any list saved earlier stays untouched;
        // DeleteGottatinkeremallCompanionsCollectedListSaveString removes it.
        if(gottatinkeremallAchievementData.gottatinkeremallCompanionsCollectedList.Count > 0 && !gottatinkeremallAchievementData.IsUnlocked())
        {
            SaveKey(gottatinkeremallCompanionsCollectedListSaveString, gottatinkeremallAchievementData.gottatinkeremallCompanionsCollectedList);
        }
        SaveKey(isDailyRunSaveString, gameController.IsDailyRun);
    }
    
    /// <summary>
    /// Mirrors SavePlayerRun with defaults for every key: 0 for counters and gold, false for flags,
    /// "" for names, and -1 for the run's anomaly and Astrea levels. The -1 marks "no level", which
    /// SaveCurrentCharacterAnomalyAndAstreaLevelDefeated checks with &gt; -1.
    /// </summary>
    private void LoadPlayerRun()
    {
        LoadRunSeed();
        AssetsReference.Instance.PlayerRunStats.RunTotalTime = LoadKey<float>(lastRunTotalTimeSaveString, 0f);
        AssetsReference.Instance.PlayerRunData.CurrentPlayerHearts = LoadKey<int>(currentHeartsSaveString, 0);
        AssetsReference.Instance.PlayerRunData.CurrentPlayerMaxHearts = LoadKey<int>(currentMaxHeartsSaveString, 0);
        AssetsReference.Instance.PlayerRunData.SetGold(LoadKey<int>(currentGoldSaveString, 0));
        AssetsReference.Instance.PlayerRunData.SentinelShopOrRewardTimesVisitedCounter = LoadKey<int>(sentinelShopRewardTimesVisitedSaveString, 0);
        AssetsReference.Instance.PlayerRunData.DestroyDiceShopItemBoughtCounter = LoadKey<int>(destroyDiceShopItemBoughtSaveString, 0);
        AssetsReference.Instance.PlayerRunData.DuplicateDiceShopItemBoughtCounter = LoadKey<int>(duplicateDiceShopItemBoughtSaveString, 0);
        // The character is resolved from its saved asset name through charactersList. It must be
        // set before LoadAnomalyAndAstreaLevel and the Orion check below, which both read the
        // current character.
        AssetsReference.Instance.PlayerRunData.SetCurrentCharacter(charactersList.GetCharacter(LoadKey<string>(characterSaveString, "")));
        AssetsReference.Instance.PlayerRunData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase = LoadKey<bool>(astreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhaseSaveString, false);
        AssetsReference.Instance.PlayerRunData.HiddenAnomalyLevelSecondBossPackageName = LoadKey<string>(HiddenAnomalyLevelSecondBossPackageNameSaveString, "");
        AssetsReference.Instance.PlayerRunData.HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss = LoadKey<bool>(hiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBossSaveString, false);
        LoadAnomalyAndAstreaLevel();
        LoadScoreXPItemDatas();
        playerScoreXPData.HeartsSacrificedCounter = LoadKey<int>(heartsSacrificedCounterSaveString, 0);
        playerScoreXPData.HeartsLostOnBattleCounter = LoadKey<int>(heartsLostOnBattleCounterSaveString, 0);
        AssetsReference.Instance.PlayerRunData.CurrentRunAnomalyLevel = LoadKey<int>(currentRunAnomalyLevelSaveString, -1);
        AssetsReference.Instance.PlayerRunData.CurrentRunAstreaLevel = LoadKey<int>(currentRunAstreaLevelSaveString, -1);
        
        if(AssetsReference.Instance.PlayerRunData.CurrentCharacter.name == "Orion")
        {
            activeStarIndexIntReference.SetValue(LoadKey<int>(orionCurrentActiveOrbSaveString, 0));
        }
        
        AssetsReference.Instance.PlayerRunData.HighestPurification = LoadKey<int>(highestPurificationSaveString, 0);
        AssetsReference.Instance.PlayerRunData.DiceFacesForgedAmount = LoadKey<int>(diceFacesForgedAmountSaveString, 0);
        AssetsReference.Instance.PlayerRunData.DiceDestroyedAmount = LoadKey<int>(diceDestroyedAmountSaveString, 0);
        AssetsReference.Instance.PlayerRunData.DiceDuplicatedAmount = LoadKey<int>(diceDuplicatedAmountSaveString, 0);
        AssetsReference.Instance.PlayerRunData.VirtuesUsedAmount = LoadKey<int>(virtuesUsedAmountSaveString, 0);
        AssetsReference.Instance.PlayerRunData.StarShardsSpentAmount = LoadKey<int>(starShardsSpentAmountSaveString, 0);
        
        // The two tutorial flags are not run keys but persistent ones; they are copied into run
        // data here so the run starts knowing which tutorials were already shown.
        AssetsReference.Instance.PlayerRunData.DisableSentinelDiceTutorialRunWarning = IsSentinelTutorialWarningPlayed();
        AssetsReference.Instance.PlayerRunData.SentinelShopTutorialShowed = IsSentinelShopTutorialShowed();
        
        if(!gottatinkeremallAchievementData.IsUnlocked())
        {
            // A missing key yields a fresh empty list. The collected list is restored only while
            // the achievement is locked, matching the save condition.
            gottatinkeremallAchievementData.gottatinkeremallCompanionsCollectedList = LoadKey<List<String>>(gottatinkeremallCompanionsCollectedListSaveString, new List<String>());
        }
        
        // The daily-run flag is restored through GameController rather than run data, defaulting
        // to a normal run.
        gameController.SetIsDailyRun(LoadKey<bool>(isDailyRunSaveString, false));
    }

    public void SaveLastRunTotalTime()
    {
        // Writes the run timer into the cache only; it reaches disk with the next requested store.
        SaveKey(lastRunTotalTimeSaveString, AssetsReference.Instance.PlayerRunStats.RunTotalTime);
    }

    public void DeleteStarShardsSpentAmountSaveString() // NOTE: this needs to be done everytime you lose a run
    {
        // Removes the key from cache and file immediately, so the next load falls back to 0.
        DeleteKey(starShardsSpentAmountSaveString);
    }

    public void DeleteGottatinkeremallCompanionsCollectedListSaveString()
    {
        DeleteKey(gottatinkeremallCompanionsCollectedListSaveString);
    }

    public void SaveGold(bool saveAndStoreCache = true)
    {
        // Defaults to requesting a store, so gold alone reaches disk at the next late update even
        // when no broader save follows.
        SaveKey(currentGoldSaveString, AssetsReference.Instance.PlayerRunData.CurrentGold, saveAndStoreCache);
    }

    public void SaveCurrentCharacter(bool saveAndStoreCache = true)
    {
        // Stores the character's asset name, which LoadPlayerRun resolves back through
        // charactersList.GetCharacter.
        SaveKey(characterSaveString, AssetsReference.Instance.PlayerRunData.CurrentCharacter.name, saveAndStoreCache);
    }
    
    private void SaveScoreXPItemDatas()
    {
        // Reduces each runtime entry to its asset name and amount, then saves the list as one JSON
        // string. Example: two entries with amounts 3 and 1 give two records, in the same order.
        var runtimeSaveList = new ScoreXPItemDataRuntimeSaveList();
        for (var i = 0; i < playerScoreXPData.ScoreXPItemDatasRuntime.Count; i++)
        {
            var spendingData = playerScoreXPData.ScoreXPItemDatasRuntime[i];
            var runtimeSave = new ScoreXPItemDataRuntimeSave(spendingData.scoreXPItemData.name, spendingData.scoreXPItemAmount);
            runtimeSaveList.ScoreXPItemDataRuntimeSave.Add(runtimeSave);
        }

        var dataAsJson = JsonUtility.ToJson(runtimeSaveList);
        SaveKey(scoreXPItemDatasSaveString, dataAsJson);
    }
    
    private void LoadScoreXPItemDatas()
    {
        // Clears the runtime list first and rebuilds one runtime entry per saved record, resolving
        // each name through scoreXPItemDataList. A missing key loads "" and adds nothing beyond
        // the clear.
        playerScoreXPData.ScoreXPItemDatasRuntime.Clear();
        var runtimeSaveList = new ScoreXPItemDataRuntimeSaveList();
        JsonUtility.FromJsonOverwrite(LoadKey<string>(scoreXPItemDatasSaveString, ""), runtimeSaveList);

        for (var i = 0; i < runtimeSaveList.ScoreXPItemDataRuntimeSave.Count; i++)
        {
            var runtimeSave = runtimeSaveList.ScoreXPItemDataRuntimeSave[i];
            var spendingData = new ScoreXPItemDataRuntime(scoreXPItemDataList.GetScoreXPItemData(runtimeSave.scoreXPItemDataName), runtimeSave.scoreXPItemAmount);
            playerScoreXPData.ScoreXPItemDatasRuntime.Add(spendingData);
        }
    }

    public void SaveAstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase(bool storeCachedFile = false)
    {
        // Writes the flag into the cache; with storeCachedFile true it also requests the store.
        SaveKey(astreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhaseSaveString, AssetsReference.Instance.PlayerRunData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase, storeCachedFile);
    }
    
    public void SaveHiddenAnomalyLevelSecondBossPackageName(bool storeCachedFile = false)
    {
        // Only writes into the cache; a store has to be requested by a later call for this value
        // to reach the file.
        SaveKey(HiddenAnomalyLevelSecondBossPackageNameSaveString, AssetsReference.Instance.PlayerRunData.HiddenAnomalyLevelSecondBossPackageName);
    }
    
    public void SaveHiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss(bool storeCachedFile = false)
    {
        // Only writes into the cache, like the package-name save above;
        // HiddenAnomalyLevelFirstBossDefeatedSave relies on a later store as well.
        SaveKey(hiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBossSaveString, AssetsReference.Instance.PlayerRunData.HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss);
    }

    public void ResetActiveStarIndexIntReference()
    {
        // Sets the orb index back to 0, the same value LoadPlayerRun uses when no orb key exists.
        activeStarIndexIntReference.SetValue(0);
    }

    public void SaveSentinelShopRewardTimesVisitedSaveString()
    {
        SaveKey(sentinelShopRewardTimesVisitedSaveString, AssetsReference.Instance.PlayerRunData.SentinelShopOrRewardTimesVisitedCounter);
    }

    public PlayerDiceInventoryData DicePool => dicePool;

    [Button]
    public void SaveDiceInventory()
    {
        // Serializes the snapshot from GetDiceInventorySave to JSON; this writes only into the
        // cache.
        var dataAsJson = JsonUtility.ToJson(GetDiceInventorySave());
        SaveKey(diceInventorySaveString, dataAsJson);
    }

    /// <summary>
    /// Builds a save record per inventory item from its name, amount and the faces GetForgedFaces
    /// reports. It is public, so other code can take the same snapshot without writing it.
    /// </summary>
    public DiceInventorySave GetDiceInventorySave()
    {
        var diceInventorySave = new DiceInventorySave();
        for (var i = 0; i < dicePool.InventoryItems.Count; i++)
        {
            var diceInventoryItem = dicePool.InventoryItems[i];
            var diceSave = new DiceSave(diceInventoryItem.name, diceInventoryItem.amount, diceInventoryItem.dice.GetForgedFaces());
            diceInventorySave.DiceSaves.Add(diceSave);
        }

        return diceInventorySave;
    }

    [Button]
    private void LoadDiceInventory()
    {
        // The pool is emptied before loading, and the key is read without a default, so a dice
        // inventory key has to exist when this runs.
        dicePool.ClearAllDices();
        var diceInventorySave = new DiceInventorySave();
        JsonUtility.FromJsonOverwrite(LoadKey<string>(diceInventorySaveString), diceInventorySave);

        for (var i = 0; i < diceInventorySave.DiceSaves.Count; i++)
        {
            var diceSave = diceInventorySave.DiceSaves[i];
            // The saved name gets "die" appended before lookup: a record named X is looked up as
            // "Xdie". Records whose lookup returns null are skipped, so their dice drop out of the
            // pool.
            var diceToAddToPool = allPlayerDicesList.GetDice(diceSave.DiceName + "die");
            
            if(diceToAddToPool != null)
            {
                // Unforged dice go into the pool as the list's shared asset, while forged ones are
                // replaced by a private clone.
                diceToAddToPool = TryToCreateForgedDice(diceSave, diceToAddToPool, out var isForged);

                dicePool.IncreaseDiceAmount(diceToAddToPool, diceSave.DiceAmount);
            }
        }
    }

    /// <summary>
    /// Returns diceToAddToPool unchanged, with isForged false, when the save lists no forged faces.
    /// Otherwise it clones the dice and rebuilds every listed face at its saved FaceIndex, leaving
    /// unlisted faces as the clone has them. Example: forged entries at indices 0 and 3 replace
    /// faces 0 and 3 of the clone, and faces 1, 2, 4 and 5 stay as copied.
    /// </summary>
    public Dice TryToCreateForgedDice(DiceSave diceSave, Dice diceToAddToPool, out bool isForged)
    {
        isForged = false;
        // If the dice doesn't have forged faces then we don't do nothing
        if (diceSave.DiceFaceForged.Count > 0)
        {
            isForged = true;
            // Now we need to recreate the dice as it was when saved
            var forgedDiceClone = diceToAddToPool.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

            for (var j = 0; j < diceSave.DiceFaceForged.Count; j++)
            {
                var diceFaceSave = diceSave.DiceFaceForged[j];
                // FaceIndex comes from the save and must lie within the clone's face array.
                var diceFace = forgedDiceClone.GetDiceFaces(false)[diceFaceSave.FaceIndex];

                var loadedBattleAction = battleActionsList.GetBattleAction(diceFaceSave.BattleActionName);
                
                // If we have a second action for the dice then we save it
                if (diceFaceSave.EnableSecondAction)
                {
                    var secondBattleAction = battleActionsList.GetBattleAction(diceFaceSave.SecondBattleActionName);
                    
                    // A face with a second action is rebuilt with both actions and values, and the
                    // New* second-action fields are set to the same values.
                    diceFace =
                        new DiceFace(diceFaceSave.FaceName, diceFaceSave.ActionValue, loadedBattleAction, diceFaceSave.SecondActionValue, secondBattleAction);

                    diceFace.NewSecondBattleAction = secondBattleAction;
                    diceFace.NewSecondActionValue = diceFaceSave.SecondActionValue;
                }
                else
                {
                    diceFace = new DiceFace(diceFaceSave.FaceName, diceFaceSave.ActionValue, loadedBattleAction);
                }

                // The New* fields are set to the saved action and value, and KeepChanges is turned
                // on, for every rebuilt face, with or without a second action.
                diceFace.NewActionValue = diceFaceSave.ActionValue;
                diceFace.NewBattleAction = loadedBattleAction;
                diceFace.KeepChanges = true;
                
                // The rebuilt face is written back into the clone's array at the same index,
                // replacing the face read above.
                forgedDiceClone.GetDiceFaces(false)[diceFaceSave.FaceIndex] = diceFace;
            }

            diceToAddToPool = forgedDiceClone;
        }

        return diceToAddToPool;
    }

    [Button]
    private void SaveCompanion()
    {
        // Serializes the snapshot from GetRuntimeCompanionSaveList; this writes only into the
        // cache.
        var dataAsJson = JsonUtility.ToJson(GetRuntimeCompanionSaveList());
        SaveKey(companionSaveString, dataAsJson);
    }

    /// <summary>
    /// For each current companion, records its asset name, level, corruption and the name and
    /// amount of each starting effect it has added. It is public, so the same snapshot can be taken
    /// without saving.
    /// </summary>
    public RuntimeCompanionSaveList GetRuntimeCompanionSaveList()
    {
        var currentCompanionsList = new RuntimeCompanionSaveList();
        for (var i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
        {
            var runtimeCompanionSave = new RuntimeCompanionSave();
            var runtimeCompanion = currentCompanions.RuntimeCompanions[i];
            
            runtimeCompanionSave.CompanionDataName = runtimeCompanion.CompanionData.name;
            runtimeCompanionSave.CompanionLevel = runtimeCompanion.CompanionLevel;
            runtimeCompanionSave.CurrentCorruption = runtimeCompanion.CurrentCorruption;

            for (var j = 0; j < runtimeCompanion.StartingEffectsAdded.Count; j++)
            {
                var startingEffectSave = new StartingEffectSave();
                startingEffectSave.EffectName = runtimeCompanion.StartingEffectsAdded[j].Effect.name;
                startingEffectSave.EffectAmount = runtimeCompanion.StartingEffectsAdded[j].EffectAmount;
                runtimeCompanionSave.StartingEffectSaves.Add(startingEffectSave);
            }
            
            // The effects we dont have to save, they're done automatically with the level of the companions
            
            currentCompanionsList.RuntimeCompanions.Add(runtimeCompanionSave);
        }

        return currentCompanionsList;
    }

    [Button]
    private void LoadCompanion()
    {
        // Runtime companions are cleared first, and the key is read without a default, so a
        // companion key has to exist.
        currentCompanions.RuntimeCompanions.Clear();
        var currentCompanionsList = new RuntimeCompanionSaveList();
        JsonUtility.FromJsonOverwrite(LoadKey<string>(companionSaveString), currentCompanionsList);

        for (var i = 0; i < currentCompanionsList.RuntimeCompanions.Count; i++)
        {
            var runtimeCompanionSave = currentCompanionsList.RuntimeCompanions[i];
            var companion = companionsListsList.GetCompanionData(runtimeCompanionSave.CompanionDataName);

            // Names that no longer resolve to companion data are skipped, dropping those
            // companions.
            if(companion)
            {
                var runtimeCompanion = new RuntimeCompanion(companion, runtimeCompanionSave.CompanionLevel);

                // Corruption is set after construction, so the saved value replaces whatever the
                // constructor set for this level.
                runtimeCompanion.CurrentCorruption = runtimeCompanionSave.CurrentCorruption;

                for (var j = 0; j < runtimeCompanionSave.StartingEffectSaves.Count; j++)
                {
                    var startingEffectSave = runtimeCompanionSave.StartingEffectSaves[j];
                    
                    var effect = effectsList.GetEffect(startingEffectSave.EffectName);

                    runtimeCompanion.StartingEffectsAdded.Add(new StartingEffect(effect, startingEffectSave.EffectAmount));
                }
                
                currentCompanions.AddCompanion(runtimeCompanion);
            }
        }
        
        // Runs after the loop even when nothing was loaded, so the reward-level reference is
        // refreshed for an empty set of companions too.
        currentCompanions.GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference();
    }

    [Button]
    public void SaveOmen()
    {
        var runtimeOmenDataSaves = new RuntimeOmenDataSaves();
        for (var i = 0; i < playerCurrentOmens.RuntimeOmens.Count; i++)
        {
            var runtimeDataOmen = playerCurrentOmens.RuntimeOmens[i];
            // The counter is read from the omen's OmenData asset, not from the runtime omen
            // object, and saved next to the asset name.
            var runtimeDataOmenSave = new RuntimeOmenDataSave(runtimeDataOmen.OmenData.name, runtimeDataOmen.OmenData.Counter);
            runtimeOmenDataSaves.RuntimeOmenDataSaveList.Add(runtimeDataOmenSave);
        }

        var dataAsJson = JsonUtility.ToJson(runtimeOmenDataSaves);
        SaveKey(omenSaveString, dataAsJson);
    }

    [Button]
    private void LoadOmen()
    {
        // Omens are cleared first, and the key is read without a default, so an omen key has to
        // exist.
        playerCurrentOmens.RuntimeOmens.Clear();
        var runtimeOmenDataSaves = new RuntimeOmenDataSaves();
        JsonUtility.FromJsonOverwrite(LoadKey<string>(omenSaveString), runtimeOmenDataSaves);

        for (var i = 0; i < runtimeOmenDataSaves.RuntimeOmenDataSaveList.Count; i++)
        {
            var runtimeOmenDataSave = runtimeOmenDataSaves.RuntimeOmenDataSaveList[i];
            var omenData = omensListsList.GetOmenData(runtimeOmenDataSave.OmenDataName);
            
            // Unknown omen names are skipped, and each restored omen is rebuilt with its saved
            // counter.
            if(omenData != null)
            {
                var runtimeOmenData = new RuntimeOmenData(omenData, runtimeOmenDataSave.OmenCounter);
                
                playerCurrentOmens.RuntimeOmens.Add(runtimeOmenData);
            }
        }
    }

    public PlayerCurrentRunes PlayerCurrentRunes => playerCurrentRunes;

    [Button]
    private void SaveRunes()
    {
        // One record per rune slot, in slot order. An empty slot is saved with a null
        // battle-action name, so the load can tell it apart from a filled one.
        var runeSaves = new RuneSaves();
        for (var i = 0; i < playerCurrentRunes.Runes.Length; i++)
        {
            var currentRune = playerCurrentRunes.Runes[i];
            var runeActionFaceSave = new RuneActionFaceSave(currentRune.FaceName, currentRune.BattleAction == null ? null : currentRune.BattleAction.name, currentRune.ActionValue);
            runeSaves.RuneActionFaceSaves.Add(runeActionFaceSave);
        }

        var dataAsJson = JsonUtility.ToJson(runeSaves);
        SaveKey(runesSaveString, dataAsJson);
    }
    
    [Button]
    private void LoadRunes()
    {
        // With no rune key yet, the runes come from the current character's defaults, are saved,
        // and a store is requested, so the next load takes the saved path.
        if (!HasKey(runesSaveString))
        {
            playerCurrentRunes.SetRunesToCurrentCharacterRunes();
            
            SaveRunes();
            StoreCachedFile();
            return;
        }
        
        var runeSaves = new RuneSaves();
        JsonUtility.FromJsonOverwrite(LoadKey<string>(runesSaveString), runeSaves);

        // One slot per saved entry, up to the seven rune slots, each rune built with its slot
        // index.
        var loadedRunes = new Rune[Mathf.Min(runeSaves.RuneActionFaceSaves.Count, 7)];

        for (var i = 0; i < loadedRunes.Length; i++)
        {
            // Entries beyond the seventh are never read, because loadedRunes caps the loop.
            // Example: 9 saved entries give 7 runes, and 4 entries give 4 runes.
            var runeActionFaceSave = runeSaves.RuneActionFaceSaves[i];
            
            // Create runes, if missing battle action rune is empty!
            if(runeActionFaceSave.BattleActionName != null)
            {
                var currentRuneBattleAction = battleActionsList.GetBattleAction(runeActionFaceSave.BattleActionName);

                if(currentRuneBattleAction != null)
                {
                    loadedRunes[i] = new Rune(runeActionFaceSave.FaceName, runeActionFaceSave.ActionValue, currentRuneBattleAction, i);
                    continue;
                }
            }

            loadedRunes[i] = new Rune("", 0, null, i);
        }
        
        playerCurrentRunes.SetRunes(loadedRunes);
    }

    public bool IsDiceAlreadyDraftedStartOfTheRun()
    {
        // A missing key reads as false, meaning the start-of-run draft has not been done.
        return LoadKey<bool>(DiceAlreadyDraftedStartOfTheRun, false);
    }
    
    public void SaveDiceAlreadyDraftedStartOfTheRun(bool value)
    {
        // Requests a store, so the draft flag reaches disk at the next late update.
        SaveKey(DiceAlreadyDraftedStartOfTheRun, value, true);
    }

    /// <summary>
    /// Clears the active modifiers and refills them from the current character's Battle key, the
    /// copy a run was started with. Names that no longer resolve are skipped, and with no Battle
    /// key the list stays empty.
    /// </summary>
    public void LoadRunModifiers()
    {
        RunModifiersHandler runModifiersHandler = AssetsReference.Instance.DailyRunHandler.RunModifiersHandler;

        runModifiersHandler.ActiveRunModifiers.Clear();
        if(HasModifiersRunCustomizationBattleSaveKey(AssetsReference.Instance.PlayerRunData.CurrentCharacter.CharacterName))
        {
            List<string> modifiersRunCustomizationBattleList = LoadModifiersRunCustomizationBattle(AssetsReference.Instance.PlayerRunData.CurrentCharacter.CharacterName);
            for(int i = 0; i < modifiersRunCustomizationBattleList.Count; i++)
            {
                RunModifier runModifier = runModifiersHandler.GetRunModifier(modifiersRunCustomizationBattleList[i]);
                
                if(runModifier)
                {
                    runModifiersHandler.ActiveRunModifiers.Add(runModifier);
                }
            }
        }
    }
    
    /// <summary>
    /// Starts a fresh run setup. The character's customization list, if saved, becomes the active
    /// modifiers and is copied into the Battle key; with no customization an empty Battle list is
    /// saved. Either way a store is requested, and a later LoadRunModifiers finds a Battle key.
    /// </summary>
    public void ResetRunModifiers()
    {
        RunModifiersHandler runModifiersHandler = AssetsReference.Instance.DailyRunHandler.RunModifiersHandler;

        runModifiersHandler.ActiveRunModifiers.Clear();
        if(HasModifiersRunCustomizationSaveKey(AssetsReference.Instance.PlayerRunData.CurrentCharacter.CharacterName))
        {
            List<string> modifiersRunCustomizationList = LoadModifiersRunCustomization(AssetsReference.Instance.PlayerRunData.CurrentCharacter.CharacterName);
        
            for(int i = 0; i < modifiersRunCustomizationList.Count; i++)
            {
                RunModifier runModifier = runModifiersHandler.GetRunModifier(modifiersRunCustomizationList[i]);
                runModifiersHandler.ActiveRunModifiers.Add(runModifier);
            }
            
            SaveModifiersRunCustomizationBattle(modifiersRunCustomizationList, AssetsReference.Instance.PlayerRunData.CurrentCharacter.CharacterName);
        }
        else
        {            
            SaveModifiersRunCustomizationBattle(new List<string>(), AssetsReference.Instance.PlayerRunData.CurrentCharacter.CharacterName);
        }
    }

    /// <summary>
    /// Key example: character name "Moonie" gives "MoonieModifiersRunCustomizationString". These
    /// methods take CharacterName from the caller, while the progression keys use the asset name.
    /// </summary>
    public void SaveModifiersRunCustomization(List<string> value,string characterName)
    {
        SaveKey(( characterName + modifiersRunCustomizationString), value, true);
    }
    
    public List<string> LoadModifiersRunCustomization(string characterName)
    {
        return LoadKey<List<string>>(characterName + modifiersRunCustomizationString);
    }
    
    public bool HasModifiersRunCustomizationSaveKey(string characterName)
    {
        return HasKey(characterName + modifiersRunCustomizationString);
    }

    public void DeleteModifiersRunCustomizationSaveKey(string characterName)
    {
        DeleteKey(characterName + modifiersRunCustomizationString);
    }
    
    
    /// <summary>
    /// Battle counterpart of the customization key; written by ResetRunModifiers and read by
    /// LoadRunModifiers.
    /// </summary>
    public void SaveModifiersRunCustomizationBattle(List<string> value,string characterName)
    {
        SaveKey(( characterName + modifiersRunCustomizationBattleString), value, true);
    }
    
    public List<string> LoadModifiersRunCustomizationBattle(string characterName)
    {
        // No default, so callers test HasModifiersRunCustomizationBattleSaveKey first, as
        // LoadRunModifiers does.
        return LoadKey<List<string>>(characterName + modifiersRunCustomizationBattleString);
    }
    
    public bool HasModifiersRunCustomizationBattleSaveKey(string characterName)
    {
        return HasKey(characterName + modifiersRunCustomizationBattleString);
    }

    public void DeleteModifiersRunCustomizationBattleSaveKey(string characterName)
    {
        DeleteKey(characterName + modifiersRunCustomizationBattleString);
    }
    
    

    /// <summary>
    /// The RuneSaves object itself goes to ES3 here, not a JSON string as with the run's rune key,
    /// so the two rune keys are read back in different ways.
    /// </summary>
    public void SaveVirtuesRunCustomization(RuneSaves value, string characterName)
    {
        SaveKey(( characterName + virtuesRunCustomizationString), value, true);
    }
    
    public RuneSaves LoadVirtuesRunCustomization(string characterName)
    {
        return LoadKey<RuneSaves>(characterName + virtuesRunCustomizationString);
    }
    
    public bool HasVirtuesRunCustomizationSaveKey(string characterName)
    {
        return HasKey(characterName + virtuesRunCustomizationString);
    }

    public void DeleteVirtuesRunCustomizationSaveKey(string characterName)
    {
        DeleteKey(characterName + virtuesRunCustomizationString);
    }
    
    /// <summary>
    /// Battle copy of the virtue setup, stored in the same object form with a store request.
    /// </summary>
    public void SaveVirtuesRunCustomizationBattle(RuneSaves value, string characterName)
    {
        SaveKey(( characterName + virtuesRunCustomizationBattleString), value, true );
    }
    
    public RuneSaves LoadVirtuesRunCustomizationBattle(string characterName)
    {
        return LoadKey<RuneSaves>(characterName + virtuesRunCustomizationBattleString);
    }
    
    public bool HasVirtuesRunCustomizationBattleSaveKey(string characterName)
    {
        return HasKey(characterName + virtuesRunCustomizationBattleString);
    }

    public void DeleteVirtuesRunCustomizationBattleSaveKey(string characterName)
    {
        DeleteKey(characterName + virtuesRunCustomizationBattleString);
    }


    #endregion PLAYER_RUN


    #region TUTORIAL_SAVE
    
    public void SavePlayedTutorial(bool value)
    {
        // Requests a store; SetPlayedTutorial is the inspector button that saves true through
        // here.
        SaveKey(playedTutorial, value, true);
    }

    public bool PlayerAlreadyPlayedTutorial()
    {
        return LoadKey<bool>(playedTutorial, false);
    }
    
    [Button]
    public void SetPlayedTutorial()
    {
        SavePlayedTutorial(true);
    }
    
    [Button]
    public void DeletePlayedTutorial()
    {
        // Removes the flag from cache and file, so PlayerAlreadyPlayedTutorial reads false again.
        DeleteKey(playedTutorial);
    }
    
    public void SaveSentinelTutorialWarningPlayed(bool value)
    {
        // Unlike the other tutorial saves this requests no store; the flag reaches disk with the
        // next store requested elsewhere.
        SaveKey(sentinelTutorialWarningPlayed, value);
    }
    
    public bool IsSentinelTutorialWarningPlayed()
    {
        return LoadKey<bool>(sentinelTutorialWarningPlayed, false);
    }
    
    public void SaveSentinelShopTutorialShowed(bool value)
    {
        SaveKey(sentinelShopTutorialShowed, value, true);
    }
    
    public bool IsSentinelShopTutorialShowed()
    {
        return LoadKey<bool>(sentinelShopTutorialShowed, false);
    }

    public void SavePassedTroughSentinelShopFirstTime(bool value)
    {
        SaveKey(passedTroughSentinelShopFirstTime, value, true);
    }
    
    public bool IsPassedTroughSentinelShopFirstTime()
    {
        return LoadKey<bool>(passedTroughSentinelShopFirstTime, false);
    }
    
    public void SaveChapterMuteTutorialShowed(bool value)
    {
        SaveKey(chapterMuteTutorialShowed, value, true);
    }
    
    public bool IsChapterMuteTutorialShowed()
    {
        return LoadKey<bool>(chapterMuteTutorialShowed, false);
    }

    #endregion TUTORIAL_SAVE

    #region PLAYER_PROGRESSION

    /// <summary>
    /// Only the unlock key changes between demo and full game. Example: asset "Moonie" in the demo
    /// gives "MoonieUnlockedCharacterSaveDEMO", while XP and level keys are shared by both.
    /// </summary>
    private string unlockedCharactersSaveString => ("UnlockedCharacterSave" + (gameController.IsDemo ? "DEMO" : ""));
    
    /// <summary>
    /// Loads progression for every character in the list for which CharacterEnum evaluates false,
    /// the same filter every character loop in this class uses. Then it equalizes unlocked levels
    /// across them.
    /// </summary>
    public void LoadPlayerProgression()
    {
        Character[] characters = playerProgressionData.CharactersList.charactersList;

        for(int i = 0; i < characters.Length; i++)
        {
            if(!characters[i].CharacterEnum)
            {
                LoadCharacterProgression(characters[i]);
            }
        }
        
        ShareAnomalyAndAstreaLevelBetweenAllCharacters();
    }

    /// <summary>
    /// Two passes: the first finds the highest unlocked anomaly and Astrea level among the
    /// characters, and the second raises every character whose level is not -1 to that value and
    /// saves it with a store request. Example: anomaly levels -1, 2, 4 become -1, 4, 4, since -1 is
    /// left locked.
    /// </summary>
    public void ShareAnomalyAndAstreaLevelBetweenAllCharacters()
    {
        Character[] characters = playerProgressionData.CharactersList.charactersList;

        int unlockedAnomalyLevel = -1;
        int unlockedAstreaLevel = -1;
        for(int i = 0; i < characters.Length; i++)
        {
            if(!characters[i].CharacterEnum)
            {
                CharacterProgression characterProgression = characters[i].CharacterProgression;
                
                if(characterProgression.UnlockedAnomalyLevel > unlockedAnomalyLevel)
                {
                    unlockedAnomalyLevel = characterProgression.UnlockedAnomalyLevel;
                }
                
                if(characterProgression.UnlockedAstreaLevel > unlockedAstreaLevel)
                {
                    unlockedAstreaLevel = characterProgression.UnlockedAstreaLevel;
                }
            }
        }

        for(int i = 0; i < characters.Length; i++)
        {
            if(!characters[i].CharacterEnum)
            {
                CharacterProgression characterProgression = characters[i].CharacterProgression;

                if(characterProgression.UnlockedAnomalyLevel != -1)
                {
                    characterProgression.UnlockedAnomalyLevel = unlockedAnomalyLevel;
                    SaveCharacterUnlockedAnomalyLevel(characters[i]);
                }
                
                if(characterProgression.UnlockedAstreaLevel != -1)
                {
                    characterProgression.UnlockedAstreaLevel = unlockedAstreaLevel;
                    SaveCharacterUnlockedAstreaLevel(characters[i]);
                }
            }
        }
    }

    /// <summary>
    /// Reads every progression key under the character's asset-name prefix. Levels default to -1,
    /// lists to empty, flags to false and the chest counter to 0, and unlock and XP load through
    /// their own methods.
    /// </summary>
    private void LoadCharacterProgression(Character character)
    {
        CharacterProgression characterProgression = character.CharacterProgression;
        
        LoadCharacterUnlocked(character);
        LoadCharacterXP(character);
        
        characterProgression.AstreaHeartReached = LoadKey<bool>(GetCharacterSaveString(character, astreaHeartReachedSaveString), false);
        
        characterProgression.CurrentAnomalyLevel = LoadKey<int>(GetCharacterSaveString(character, currentAnomalyLevelSaveString), -1);
        characterProgression.UnlockedAnomalyLevel = LoadKey<int>(GetCharacterSaveString(character, unlockedAnomalyLevelSaveString), -1);
        characterProgression.CurrentAstreaLevel = LoadKey<int>(GetCharacterSaveString(character, currentAstreaLevelSaveString), -1);
        characterProgression.UnlockedAstreaLevel = LoadKey<int>(GetCharacterSaveString(character, unlockedAstreaLevelSaveString), -1);
        
        characterProgression.AnomalyLevelsDefeated = LoadKey<List<int>>(GetCharacterSaveString(character, anomalyLevelsDefeatedSaveString), new List<int>());
        characterProgression.AstreaLevelsDefeated = LoadKey<List<int>>(GetCharacterSaveString(character, astreaLevelsDefeatedSaveString), new List<int>());
        // Rule: a defeated anomaly level 0 implies a defeated Astrea level 0. When the loaded
        // lists break it, Astrea 0 is added, saved and a store requested.
        // SaveCurrentCharacterAnomalyAndAstreaLevelDefeated keeps the same rule.
        if(characterProgression.AnomalyLevelsDefeated.Contains(0) && !characterProgression.AstreaLevelsDefeated.Contains(0))
        {
            characterProgression.AstreaLevelsDefeated.Add(0);
            SaveKey(GetCharacterSaveString(character, astreaLevelsDefeatedSaveString), characterProgression.AstreaLevelsDefeated);
            StoreCachedFile();
        }
        
        characterProgression.MaxNonHiddenAnomalyLevelDefeated = LoadKey<bool>(GetCharacterSaveString(character, maxNonHiddenAnomalyLevelDefeatedSaveString), false);
        characterProgression.MaxNonHiddenAstreaLevelDefeated = LoadKey<bool>(GetCharacterSaveString(character, maxNonHiddenAstreaLevelDefeatedSaveString), false);
        characterProgression.MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime = LoadKey<bool>(GetCharacterSaveString(character, maxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString), false);
        characterProgression.AnomalyLevelHiddenDefeated = LoadKey<bool>(GetCharacterSaveString(character, anomalyLevelHiddenDefeatedSaveString), false);
        characterProgression.AstreaLevelHiddenDefeated = LoadKey<bool>(GetCharacterSaveString(character, astreaLevelHiddenDefeatedSaveString), false);
        
        characterProgression.FirstChestPicksCounter = LoadKey<int>(GetCharacterSaveString(character, firstChestPicksCounterSaveString), 0);
    }

    /// <summary>
    /// The asset name is the prefix. Example: asset "Moonie" with xpSaveString gives
    /// "MoonieXPSave".
    /// </summary>
    private string GetCharacterSaveString(Character character, string saveString)
    {
        return character.name + saveString;
    }

    public bool IsAstreaLevelTwoUnlockedOnMoonie()
    {
        // Builds the key by hand with the same scheme as GetCharacterSaveString. A missing key
        // reads -1, so the result is true only for a stored level of 2 or more; a stored 1 gives
        // false.
        return LoadKey<int>("Moonie" + unlockedAstreaLevelSaveString, -1) >= 2;
    }
    
    [Button]
    public void DeletePlayerProgression()
    {
        Character[] characters = playerProgressionData.CharactersList.charactersList;
        
        for (int i = 0; i < characters.Length; i++)
        {
            if(!characters[i].CharacterEnum)
            {
                DeleteKey(GetCharacterSaveString(characters[i],unlockedCharactersSaveString));
                DeleteKey(GetCharacterSaveString(characters[i],xpSaveString));
                DeleteKey(GetCharacterSaveString(characters[i], astreaHeartReachedSaveString));
                DeleteKey(GetCharacterSaveString(characters[i],currentAnomalyLevelSaveString));
                DeleteKey(GetCharacterSaveString(characters[i],unlockedAnomalyLevelSaveString));
                DeleteKey(GetCharacterSaveString(characters[i],currentAstreaLevelSaveString));
                DeleteKey(GetCharacterSaveString(characters[i],unlockedAstreaLevelSaveString));
                DeleteKey(GetCharacterSaveString(characters[i], anomalyLevelsDefeatedSaveString));
                DeleteKey(GetCharacterSaveString(characters[i], astreaLevelsDefeatedSaveString));
                DeleteKey(GetCharacterSaveString(characters[i], maxNonHiddenAnomalyLevelDefeatedSaveString));
                DeleteKey(GetCharacterSaveString(characters[i], maxNonHiddenAstreaLevelDefeatedSaveString));
                DeleteKey(GetCharacterSaveString(characters[i], maxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString));
                DeleteKey(GetCharacterSaveString(characters[i], anomalyLevelHiddenDefeatedSaveString));
                DeleteKey(GetCharacterSaveString(characters[i], astreaLevelHiddenDefeatedSaveString));
                DeleteKey(GetCharacterSaveString(characters[i], firstChestPicksCounterSaveString));
            }
        }
    }

    public bool HasCharacterUnlockedKey(Character character)
    {
        // Tells a saved unlock apart from a missing one, which LoadCharacterUnlocked cannot, since
        // it defaults to false.
        return HasKey(GetCharacterSaveString(character, unlockedCharactersSaveString));
    }
    
    public void SaveCharacterUnlocked(Character character)
    {
        SaveKey(GetCharacterSaveString(character, unlockedCharactersSaveString), character.CharacterProgression.CharacterUnlocked, true);
    }

    public void LoadCharacterUnlocked(Character character)
    {
        character.CharacterProgression.CharacterUnlocked = LoadKey<bool>(GetCharacterSaveString(character, unlockedCharactersSaveString), false);
    }

    public void SaveCurrentCharacterXP()
    {
        // Passes false, so the XP is only written into the cache and waits for a later store
        // request.
        SaveCharacterXP(AssetsReference.Instance.PlayerRunData.CurrentCharacter, false);
    }

    public void SaveCharacterXP(Character character, bool saveAndStoreCache)
    {
        SaveKey(GetCharacterSaveString(character, xpSaveString), character.CharacterProgression.CharacterXP, saveAndStoreCache);
    }

    public void LoadCharacterXP(Character character)
    {
        character.CharacterProgression.CharacterXP = LoadKey<int>(GetCharacterSaveString(character, xpSaveString), 0);
    }

    public void SaveCharacterAstreaHeartReached(Character character)
    {
        SaveKey(GetCharacterSaveString(character, astreaHeartReachedSaveString), character.CharacterProgression.AstreaHeartReached, true);
    }

    public void SaveUnlockedAnomalyLevelCurrentCharacter()
    {
        SaveCharacterUnlockedAnomalyLevel(AssetsReference.Instance.PlayerRunData.CurrentCharacter);
    }

    public void SaveUnlockedAstreaLevelCurrentCharacter()
    {
        SaveCharacterUnlockedAstreaLevel(AssetsReference.Instance.PlayerRunData.CurrentCharacter);
    }
    
    public void SaveCurrentAnomalyLevelCurrentCharacter()
    {
        SaveCharacterCurrentAnomalyLevel(AssetsReference.Instance.PlayerRunData.CurrentCharacter);
    }

    public void SaveCurrentAstreaLevelCurrentCharacter()
    {
        SaveCharacterCurrentAstreaLevel(AssetsReference.Instance.PlayerRunData.CurrentCharacter);
    }

    public void SaveCharacterUnlockedAnomalyLevel(Character character)
    {
        // Each of these four per-character level saves requests a store.
        SaveKey(GetCharacterSaveString(character, unlockedAnomalyLevelSaveString), character.CharacterProgression.UnlockedAnomalyLevel, true);
    }

    public void SaveCharacterUnlockedAstreaLevel(Character character)
    {
        SaveKey(GetCharacterSaveString(character, unlockedAstreaLevelSaveString), character.CharacterProgression.UnlockedAstreaLevel, true);
    }

    public void SaveCharacterCurrentAnomalyLevel(Character character)
    {
        SaveKey(GetCharacterSaveString(character, currentAnomalyLevelSaveString), character.CharacterProgression.CurrentAnomalyLevel, true);
    }

    public void SaveCharacterCurrentAstreaLevel(Character character)
    {
        SaveKey(GetCharacterSaveString(character, currentAstreaLevelSaveString), character.CharacterProgression.CurrentAstreaLevel, true);
    }

    /// <summary>
    /// Writes both Astrea values for every character into the cache without a store request; the
    /// caller has to request one.
    /// </summary>
    public void SaveCurrentAndUnlockedAstreaLevelAllCharacters()
    {
        Character[] characters = playerProgressionData.CharactersList.charactersList;

        foreach (var character in characters)
        {
            if(!character.CharacterEnum)
            {
                SaveKey(GetCharacterSaveString(character, currentAstreaLevelSaveString), character.CharacterProgression.CurrentAstreaLevel);
                SaveKey(GetCharacterSaveString(character, unlockedAstreaLevelSaveString), character.CharacterProgression.UnlockedAstreaLevel);
            }
        }
    }

    /// <summary>
    /// Same pattern for the unlocked levels, with no store request.
    /// </summary>
    public void SaveUnlockedAnomalyLevelAndAstreaLevelAllCharacters()
    {
        Character[] characters = playerProgressionData.CharactersList.charactersList;

        foreach (var character in characters)
        {
            if(!character.CharacterEnum)
            {
                SaveKey(GetCharacterSaveString(character, unlockedAstreaLevelSaveString), character.CharacterProgression.UnlockedAstreaLevel);
                SaveKey(GetCharacterSaveString(character, unlockedAnomalyLevelSaveString), character.CharacterProgression.UnlockedAnomalyLevel);
            }
        }
    }

    /// <summary>
    /// Loads only the current levels, not the unlocked ones, for the current character.
    /// CurrentCharacterProgression is written while the key uses CurrentCharacter, so both must
    /// refer to the same character.
    /// </summary>
    private void LoadAnomalyAndAstreaLevel()
    {
        AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.CurrentAnomalyLevel = LoadKey<int>(GetCharacterSaveString(AssetsReference.Instance.PlayerRunData.CurrentCharacter, currentAnomalyLevelSaveString), -1);
        AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.CurrentAstreaLevel = LoadKey<int>(GetCharacterSaveString(AssetsReference.Instance.PlayerRunData.CurrentCharacter, currentAstreaLevelSaveString), -1);
    }

    /// <summary>
    /// Adds the run's levels to the defeated lists without duplicates; -1 is skipped, and
    /// onlyAnomaly skips the Astrea part. Example with empty lists, anomaly 0 and Astrea 2:
    /// onlyAnomaly true gives anomaly [0] and Astrea [0] through the level-0 rule, and false gives
    /// Astrea [0, 2]. All writes stay in the cache.
    /// </summary>
    public void SaveCurrentCharacterAnomalyAndAstreaLevelDefeated(bool onlyAnomaly)
    {
        if(AssetsReference.Instance.PlayerRunData.CurrentRunAnomalyLevel > -1 &&
           !AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.AnomalyLevelsDefeated.Contains(
               AssetsReference.Instance.PlayerRunData.CurrentRunAnomalyLevel))
        {
            AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.AnomalyLevelsDefeated.Add(AssetsReference.Instance.PlayerRunData.CurrentRunAnomalyLevel);
            SaveKey(GetCharacterSaveString(AssetsReference.Instance.PlayerRunData.CurrentCharacter, anomalyLevelsDefeatedSaveString), AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.AnomalyLevelsDefeated);
        }
        
        // The level-0 rule runs regardless of onlyAnomaly, so Astrea 0 is recorded even in
        // anomaly-only saves.
        if(AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.AnomalyLevelsDefeated.Contains(0) && !AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.AstreaLevelsDefeated.Contains(0))
        {
            AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.AstreaLevelsDefeated.Add(0);
            SaveKey(GetCharacterSaveString(AssetsReference.Instance.PlayerRunData.CurrentCharacter, astreaLevelsDefeatedSaveString), AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.AstreaLevelsDefeated);
        }
        
        if(!onlyAnomaly && AssetsReference.Instance.PlayerRunData.CurrentRunAstreaLevel > -1 &&
           !AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.AstreaLevelsDefeated.Contains(
               AssetsReference.Instance.PlayerRunData.CurrentRunAstreaLevel))
        {
            AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.AstreaLevelsDefeated.Add(AssetsReference.Instance.PlayerRunData.CurrentRunAstreaLevel);
            SaveKey(GetCharacterSaveString(AssetsReference.Instance.PlayerRunData.CurrentCharacter, astreaLevelsDefeatedSaveString), AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.AstreaLevelsDefeated);
        }
    }
    
    /// <summary>
    /// This and the following max-level and hidden-level save methods write their flag into the
    /// cache without requesting a store.
    /// </summary>
    public void SaveCurrentCharacterMaxNonHiddenAnomalyLevelDefeated()
    {
        SaveCharacterMaxNonHiddenAnomalyLevelDefeated(AssetsReference.Instance.PlayerRunData.CurrentCharacter);
    }

    private void SaveCharacterMaxNonHiddenAnomalyLevelDefeated(Character character)
    {
        SaveKey(GetCharacterSaveString(character, maxNonHiddenAnomalyLevelDefeatedSaveString), character.CharacterProgression.MaxNonHiddenAnomalyLevelDefeated);
    }
    
    public void SaveCurrentCharacterMaxNonHiddenAstreaLevelDefeated()
    {
        SaveCharacterMaxNonHiddenAstreaLevelDefeated(AssetsReference.Instance.PlayerRunData.CurrentCharacter);
    }
    
    private void SaveCharacterMaxNonHiddenAstreaLevelDefeated(Character character)
    {
        SaveKey(GetCharacterSaveString(character, maxNonHiddenAstreaLevelDefeatedSaveString), character.CharacterProgression.MaxNonHiddenAstreaLevelDefeated);
    }

    public void SaveCurrentCharacterMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString()
    {
        SaveCharacterMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString(AssetsReference.Instance.PlayerRunData.CurrentCharacter);
    }

    private void SaveCharacterMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString(Character character)
    {
        SaveKey(GetCharacterSaveString(character, maxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString), character.CharacterProgression.MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime);
    }
    
    public void SaveCurrentCharacterAnomalyLevelHiddenDefeated()
    {
        SaveCharacterAnomalyLevelHiddenDefeated(AssetsReference.Instance.PlayerRunData.CurrentCharacter);
    }
    
    private void SaveCharacterAnomalyLevelHiddenDefeated(Character character)
    {
        SaveKey(GetCharacterSaveString(character, anomalyLevelHiddenDefeatedSaveString), character.CharacterProgression.AnomalyLevelHiddenDefeated);
    }
    
    public void SaveCurrentCharacterAstreaLevelHiddenDefeated()
    {
        SaveCharacterAstreaLevelHiddenDefeated(AssetsReference.Instance.PlayerRunData.CurrentCharacter);
    }

    private void SaveCharacterAstreaLevelHiddenDefeated(Character character)
    {
        SaveKey(GetCharacterSaveString(character, astreaLevelHiddenDefeatedSaveString), character.CharacterProgression.AstreaLevelHiddenDefeated);
    }
    
    /// <summary>
    /// Writes all five difficulty flags for one character into the cache, with no store request.
    /// </summary>
    public void SaveCharacterDifficultyBools(Character character)
    {
        SaveCharacterMaxNonHiddenAnomalyLevelDefeated(character);
        SaveCharacterMaxNonHiddenAstreaLevelDefeated(character);
        SaveCharacterMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString(character);
        SaveCharacterAnomalyLevelHiddenDefeated(character);
        SaveCharacterAstreaLevelHiddenDefeated(character);
    }

    public void SaveCurrentCharacterFirstChestPicksCounter()
    {
        // No store request here, whereas SaveCharacterFirstChestPicksCounter below requests one.
        SaveKey(GetCharacterSaveString(AssetsReference.Instance.PlayerRunData.CurrentCharacter, firstChestPicksCounterSaveString), AssetsReference.Instance.PlayerRunData.CurrentCharacter.CharacterProgression.FirstChestPicksCounter);
    }
    
    public void SaveCharacterFirstChestPicksCounter(Character character)
    {
        SaveKey(GetCharacterSaveString(character, firstChestPicksCounterSaveString), character.CharacterProgression.FirstChestPicksCounter, true);
    }
    
    public bool LoadIsDefeatedAstreaAtLeastOnce()
    {
        return LoadKey<bool>(defeatedAstreaAtLeastOnceSaveString, false);
    }
    
    public void SaveIsDefeatedAstreaAtLeastOnce(bool value)
    {
        SaveKey(defeatedAstreaAtLeastOnceSaveString, value, true);
    }

    public bool LoadIsPercentProgressionEventSent(int percentage)
    {
        // The percentage is appended to the key: 50 gives "PercentProgressionEventSent50", so each
        // threshold has its own flag.
        return LoadKey<bool>(percentProgressionEventSentSaveString + percentage, false);
    }
    
    public void SavePercentProgressionEventSent(bool value, int percentage)
    {
        SaveKey(percentProgressionEventSentSaveString + percentage, value, true);
    }

    public void LoadFirstTimePlayingWithMoonieAndCellarius()
    {
        // Both default to true, so a missing key means the first time with that character.
        playerProgressionData.FirstTimePlayingWithMoonieDemo = LoadKey<bool>(firstTimePlayingWithMoonieDemoSaveString, true);
        playerProgressionData.FirstTimePlayingWithCellariusDemo = LoadKey<bool>(firstTimePlayingWithCellariusDemoSaveString, true);
    }
    
    public void SaveFirstTimePlayingWithMoonieDemo()
    {
        SaveKey(firstTimePlayingWithMoonieDemoSaveString, playerProgressionData.FirstTimePlayingWithMoonieDemo, true);
    }
    
    public void SaveFirstTimePlayingWithCellariusDemo()
    {
        SaveKey(firstTimePlayingWithCellariusDemoSaveString, playerProgressionData.FirstTimePlayingWithCellariusDemo, true);
    }

    public void LoadDiscoveredDice()
    {
        dicesRewardsListsList.DiscoveredDice = LoadKey<List<string>>(discoveredDiceSaveString, new List<string>());
        // When the dice list's name check returns true, the list is written back with a store
        // request.
        if(allPlayerDicesList.CheckDiscoveredDiceWithDiceNameTransformed(dicesRewardsListsList.DiscoveredDice))
        {
            SaveDiscoveredDice(true);
        }
    }

    [Button]
    private void SaveDiscoveredDiceEditor()
    {
        SaveDiscoveredDice(true);
    }
    
    public void SaveDiscoveredDice(bool saveAndStoreCache)
    {
        SaveKey(discoveredDiceSaveString, dicesRewardsListsList.DiscoveredDice, saveAndStoreCache);
    }
    
    public void DeleteDiceDiscovered(string key)
    {
        // Reloading first replaces the in-memory list with the cached one, so the removal applies
        // to the saved state, and in-memory additions not yet saved are dropped.
        LoadDiscoveredDice();
        dicesRewardsListsList.DiscoveredDice.Remove(key);
        SaveDiscoveredDice(true);
    }
    
    public void LoadDiscoveredBlessings()
    {
        omensListsList.DiscoveredBlessings = LoadKey<List<string>>(discoveredBlessingsSaveString, new List<string>());
    }
    
    public void SaveDiscoveredBlessings(bool saveAndStoreCache)
    {
        SaveKey(discoveredBlessingsSaveString, omensListsList.DiscoveredBlessings, saveAndStoreCache);
    }
    
    public void DeleteBlessingsDiscovered(string key)
    {
        // Same reload, remove and save-with-store sequence as for dice.
        LoadDiscoveredBlessings();
        omensListsList.DiscoveredBlessings.Remove(key);
        SaveDiscoveredBlessings(true);
    }

    public void LoadDiscoveredSentinels()
    {
        companionsListsList.DiscoveredSentinels = LoadKey<List<string>>(discoveredSentinelsSaveString, new List<string>());
    }
    
    public void SaveDiscoveredSentinels(bool saveAndStoreCache)
    {
        SaveKey(discoveredSentinelsSaveString, companionsListsList.DiscoveredSentinels, saveAndStoreCache);
    }
    
    public void DeleteSentinelDiscovered(string key)
    {
        // Same reload, remove and save-with-store sequence as for dice and blessings.
        LoadDiscoveredSentinels();
        companionsListsList.DiscoveredSentinels.Remove(key);
        SaveDiscoveredSentinels(true);
    }

    /// <summary>
    /// With debug true, the file is cached again before the write, and a store is requested both
    /// through SaveKey and through the flag set below. With debug false, the string only goes into
    /// the cache. The ref parameter is only read.
    /// </summary>
    public void SaveStatistics(string key, ref string jsonStatistics, bool debug)
    {
        if(debug)
        {
            CreateCache();
        }
        
        SaveKey(key, jsonStatistics, debug);
        
        if(debug)
        {
            saveGameRequested = true;
        }
    }

    public bool HasStatistics(string key)
    {
        return HasKey(key);
    }
    
    /// <summary>
    /// The result comes back through the ref parameter; a missing key yields "". With debug true
    /// the file is cached again first.
    /// </summary>
    public void LoadStatistics(string key, ref string statistics, bool debug)
    {
        if(debug)
        {
            CreateCache();
        }
        
        statistics = LoadKey<string>(key, "");
    }

    public void DeleteStatistics(string key)
    {
        DeleteKey(key);
    }

    public void SaveAchievementUnlocked(string id, bool saveAndStoreCache)
    {
        if(saveAndStoreCache)
        {
            OnStartSave.Raise();
        }
        
        // Adds the id to the list unless it is already there, so repeated unlocks do not duplicate
        // it.
        achievementsList.UnlockedAchievements.AddIfNotAlreadyOnList(id);
        SaveUnlockedAchievements(saveAndStoreCache);
        
        if(saveAndStoreCache)
        {
            OnStopSave.Raise();
        }
    }
    
    public void LoadUnlockedAchievements()
    {
        achievementsList.UnlockedAchievements = LoadKey<List<string>>(unlockedAchievementsSaveString, new List<string>());
    }
    
    public void SaveUnlockedAchievements(bool saveAndStoreCache)
    {
        SaveKey(unlockedAchievementsSaveString, achievementsList.UnlockedAchievements, saveAndStoreCache);
    }
    
    public void DeleteAchievementUnlocked(string key)
    {
        // Reloads the saved list, removes the id and saves with a store request, so in-memory
        // changes not yet saved are dropped.
        LoadUnlockedAchievements();
        achievementsList.UnlockedAchievements.Remove(key);
        SaveUnlockedAchievements(true);
    }

    public void SaveRunStats()
    {
        // Serializes the whole run-stats asset into one JSON string; this writes only into the
        // cache.
        var dataAsJson = JsonUtility.ToJson(runStatsData);
        SaveKey(runStatsSaveString, dataAsJson);
    }

    public void LoadRunStats()
    {
        if(HasRunStats())
        {
            JsonUtility.FromJsonOverwrite(LoadKey<string>(runStatsSaveString, ""), runStatsData);
        }
        else
        {
            // With no saved stats, the datas list is cleared so entries from an earlier load or
            // run do not linger.
            runStatsData.datas.Clear();
        }
    }
    
    public bool HasRunStats()
    {
        return HasKey(runStatsSaveString);
    }
    
    [Button]
    public void DeleteRunStats()
    {
        DeleteKey(runStatsSaveString);
    }

    #endregion PLAYER_PROGRESSION


    #region GAME_SETTINGS

    /// <summary>
    /// Only requests a store of the cache file, which holds the cache-backed settings.
    /// PlayerPrefs-backed values were already written when set.
    /// </summary>
    public void SaveSettings(bool savingFeedback)
    {
        if(savingFeedback)
        {
            OnStartSave.Raise();
        }
        
        saveGameRequested = true;
        if(savingFeedback)
        {
            OnStopSave.Raise();
        }
    }

    public bool FirstTimePlaying()
    {
        // Keyed on the PlayerPrefs quality key, so this reads true until SaveQuality has been
        // called once.
        return !HasQualitySaveKey();
    }

    /// <summary>
    /// The audio keys are exposed because callers pass them to LoadVolume, SaveVolume, LoadMute and
    /// SaveMute.
    /// </summary>
    public string MasterVolumeSaveString => masterVolumeSaveString;
    public string MasterMuteSaveString => masterMuteSaveString;

    public string BgmVolumeSaveString => bgmVolumeSaveString;
    public string BgmMuteSaveString => bgmMuteSaveString;

    public string SfxVolumeSaveString => sfxVolumeSaveString;
    public string SfxMuteSaveString => sfxMuteSaveString;
    

    public float LoadVolume(string key)
    {
        // A missing volume reads 1, meaning full volume.
        return LoadKeyOnPlayerPrefs(key, 1f);
    }
    
    public void SaveVolume(string key, float value)
    {
        SaveKeyOnPlayerPrefs(key, value);
    }
    
    public bool LoadMute(string key)
    {
        // A missing mute flag reads false here, while IsSFXEnabled reads the same keys with a
        // default of true.
        return LoadKeyOnPlayerPrefs(key, false);
    }
    
    public void SaveMute(string key,bool value)
    {
        SaveKeyOnPlayerPrefs(key, value);
    }

    public bool IsSFXEnabled()
    {
        // True only if both master and SFX mute keys read true (missing counts as true) and both
        // volumes are above 0 (missing counts as 1). Example: master 0.5 and SFX 0 give false.
        return LoadKeyOnPlayerPrefs<bool>(masterMuteSaveString, true) && LoadKeyOnPlayerPrefs<bool>(sfxMuteSaveString, true) && 
               LoadKeyOnPlayerPrefs<float>(masterVolumeSaveString, 1f) > 0f && LoadKeyOnPlayerPrefs<float>(sfxVolumeSaveString, 1f) > 0f;
    }

    public bool HasResolutionWidthSaveKey()
    {
        return HasKeyOnPlayerPrefs(resolutionWidthSaveString);
    }

    public void SaveResolutionWidth(int value)
    {
        SaveKeyOnPlayerPrefs(resolutionWidthSaveString, value);
    }
    
    public int LoadResolutionWidth()
    {
        // No default, so HasResolutionWidthSaveKey should be true first; width and height are
        // written separately.
        return LoadKeyOnPlayerPrefs<int>(resolutionWidthSaveString);
    }
    
    public void SaveResolutionHeight(int value)
    {
        SaveKeyOnPlayerPrefs(resolutionHeightSaveString, value);
    }
    
    public int LoadResolutionHeight()
    {
        return LoadKeyOnPlayerPrefs<int>(resolutionHeightSaveString);
    }
    
    public bool HasScreenModeSaveKey()
    {
        return HasKeyOnPlayerPrefs(screenModeString);
    }

    public int LoadScreenMode()
    {
        // No default; HasScreenModeSaveKey tells whether a mode was saved.
        return LoadKeyOnPlayerPrefs<int>(screenModeString);
    }

    public void SaveScreenMode(int value)
    {
        SaveKeyOnPlayerPrefs(screenModeString, value);
    }

    public bool LoadVsync()
    {
        // A missing vsync key reads false.
        return LoadKeyOnPlayerPrefs(vsyncSaveString, false);
    }

    public void SaveVsync(bool value)
    {
        SaveKeyOnPlayerPrefs(vsyncSaveString, value);
    }
    
    public bool HasFpsIndexSaveKey()
    {
        return HasKeyOnPlayerPrefs(fpsIndexSaveString);
    }
    
    public int LoadFpsIndex()
    {
        // No default; HasFpsIndexSaveKey tells whether an index was saved.
        return LoadKeyOnPlayerPrefs<int>(fpsIndexSaveString);
    }
    
    public void SaveFpsIndex(int value)
    {
        SaveKeyOnPlayerPrefs(fpsIndexSaveString, value);
    }
    
    public bool HasQualitySaveKey()
    {
        return HasKeyOnPlayerPrefs(qualitySaveString);
    }

    public void SaveQuality(int value)
    {
        SaveKeyOnPlayerPrefs(qualitySaveString, value);
    }
    
    public int LoadQuality()
    {
        // No default; HasQualitySaveKey, which FirstTimePlaying also uses, tells whether a level
        // was saved.
        return LoadKeyOnPlayerPrefs<int>(qualitySaveString);
    }
    
    /// <summary>
    /// From here on the settings live in the cache file like run data, not in PlayerPrefs, and most
    /// requests a store when saved.
    /// </summary>
    public void SaveRunTimerSetting(bool value)
    {
        SaveKey(runTimerSettingString, value, true);
    }
    
    public bool LoadRunTimerSetting()
    {
        // No default, so HasRunTimerSettingSaveKey should be checked first; the same holds for
        // no-dice-rolling, language, VFX, controls, agreement and intro loads.
        return LoadKey<bool>(runTimerSettingString);
    }
    
    public bool HasRunTimerSettingSaveKey()
    {
        return HasKey(runTimerSettingString);
    }
    
    public void SaveNoDiceRollingSetting(bool value)
    {
        SaveKey(noDiceRollingSettingString, value, true);
    }
    
    public bool LoadNoDiceRollingSetting()
    {
        return LoadKey<bool>(noDiceRollingSettingString);
    }
    
    public bool HasNoDiceRollingSettingSaveKey()
    {
        return HasKey(noDiceRollingSettingString);
    }
    
    public void SaveBattleSpeedSetting(int value)
    {
        SaveKey(battleSpeedSettingString, value, true);
    }
    
    public int LoadBattleSpeedSetting()
    {
        // A missing battle speed reads 0.
        return LoadKey<int>(battleSpeedSettingString, 0);
    }
    
    public bool HasBattleSpeedSettingSaveKey()
    {
        return HasKey(battleSpeedSettingString);
    }
    
    public void SaveDisableRewardAnimationsSetting(bool value)
    {
        SaveKey(disableRewardAnimationsSettingString, value, true);
    }
    
    public bool LoadDisableRewardAnimationsSetting()
    {
        // A missing key reads false, so reward animations stay on.
        return LoadKey<bool>(disableRewardAnimationsSettingString, false);
    }
    
    public bool HasDisableRewardAnimationsSettingSaveKey()
    {
        return HasKey(disableRewardAnimationsSettingString);
    }
    
    public void SaveLanguage(int languageIndex)
    {
        SaveKey(languageString, languageIndex, true);
    }

    public int LoadLanguage()
    {
        return LoadKey<int>(languageString);
    }

    public bool HasLanguageSaveKey()
    {
        return HasKey(languageString);
    }
    
    public void SaveDisableVFXSetting(bool value)
    {
        SaveKey(disableVFXSettingString, value, true);
    }
    
    public bool LoadDisableVFXSetting()
    {
        return LoadKey<bool>(disableVFXSettingString);
    }
    
    public bool HasDisableVFXSettingSaveKey()
    {
        return HasKey(disableVFXSettingString);
    }

    public void SaveScreenShake(bool value)
    {
        // Unlike its neighbours this requests no store, and a missing key loads as true.
        SaveKey(screenShakeSaveString, value);
    }
    
    public bool LoadScreenShake()
    {
        return LoadKey<bool>(screenShakeSaveString, true);
    }

    public bool HasScreenShakeSaveKey()
    {
        return HasKey(screenShakeSaveString);
    }
    
    public void SaveControls(int controlsIndex)
    {
        SaveKey(controlsString, controlsIndex, true);
    }

    public int LoadControls()
    {
        return LoadKey<int>(controlsString);
    }

    public bool HasControlsSaveKey()
    {
        return HasKey(controlsString);
    }

    public void SaveAgreement(bool value)
    {
        SaveKey(agreementString, value, true);
    }

    public bool LoadAgreement()
    {
        return LoadKey<bool>(agreementString);
    }

    public bool HasAgreementSaveKey()
    {
        return HasKey(agreementString);
    }
    
    public void SaveIntroductionCutscene(bool value)
    {
        SaveKey(introductionCutsceneString, value, true);
    }

    public bool LoadIntroductionCutscene()
    {
        return LoadKey<bool>(introductionCutsceneString);
    }

    public bool HasIntroductionCutsceneSaveKey()
    {
        return HasKey(introductionCutsceneString);
    }

    /// <summary>
    /// Identifies a mod set by two strings. The struct is stored directly through ES3 under a
    /// per-character key; ModStarterDiceSetSave, ModBlessingsSetSave and ModSentinelsSetSave below
    /// have the same shape.
    /// </summary>
    public struct ModVirtuesSetSave
    {
        public string PublishedId;
        public string SetId;
    }

    public void SaveModVirtuesSetSelection(ModVirtuesSetSave value, string characterName)
    {
        // Key example: "Moonie" + modVirtuesSetSelectionString gives
        // "MoonieModVirtuesSetSelectionString"; a store is requested.
        SaveKey(characterName + modVirtuesSetSelectionString, value, true);
    }

    public ModVirtuesSetSave LoadModVirtuesSetSelection(string characterName)
    {
        // No default, so HasModVirtuesSetSelectionSaveKey should be true first.
        return LoadKey<ModVirtuesSetSave>(characterName + modVirtuesSetSelectionString);
    }
    
    public bool HasModVirtuesSetSelectionSaveKey(string characterName)
    {
        return HasKey(characterName + modVirtuesSetSelectionString);
    }

    public void DeleteModVirtuesSetSelectionSaveKey(string characterName)
    {
        DeleteKey(characterName + modVirtuesSetSelectionString);
    }
    
    public void SaveModVirtuesSetBattle(ModVirtuesSetSave value, string characterName)
    {
        // Battle counterpart of the selection key, kept separately so the set used in battle can
        // differ from the one chosen.
        SaveKey(characterName + modVirtuesSetBattleString, value, true);
    }

    public ModVirtuesSetSave LoadModVirtuesSetBattle(string characterName)
    {
        return LoadKey<ModVirtuesSetSave>(characterName + modVirtuesSetBattleString);
    }
    
    public bool HasModVirtuesSetBattleSaveKey(string characterName)
    {
        return HasKey(characterName + modVirtuesSetBattleString);
    }

    public void DeleteModVirtuesSetBattleSaveKey(string characterName)
    {
        DeleteKey(characterName + modVirtuesSetBattleString);
    }
    
    public struct ModStarterDiceSetSave
    {
        public string PublishedId;
        public string SetId;
    }

    public void SaveModStarterDiceSetSelection(ModStarterDiceSetSave value, string characterName)
    {
        // Same Selection and Battle key scheme as the virtue sets, with starter-dice suffixes.
        SaveKey(characterName + modStarterDiceSetSelectionString, value, true);
    }

    public ModStarterDiceSetSave LoadModStarterDiceSetSelection(string characterName)
    {
        return LoadKey<ModStarterDiceSetSave>(characterName + modStarterDiceSetSelectionString);
    }
    
    public bool HasModStarterDiceSetSelectionSaveKey(string characterName)
    {
        return HasKey(characterName + modStarterDiceSetSelectionString);
    }

    public void DeleteModStarterDiceSetSelectionSaveKey(string characterName)
    {
        DeleteKey(characterName + modStarterDiceSetSelectionString);
    }

    public void SaveModStarterDiceSetBattle(ModStarterDiceSetSave value, string characterName)
    {
        SaveKey(characterName + modStarterDiceSetBattleString, value, true);
    }

    public ModStarterDiceSetSave LoadModStarterDiceSetBattle(string characterName)
    {
        // No default, so the matching Has method should be checked first.
        return LoadKey<ModStarterDiceSetSave>(characterName + modStarterDiceSetBattleString);
    }
    
    public bool HasModStarterDiceSetBattleSaveKey(string characterName)
    {
        return HasKey(characterName + modStarterDiceSetBattleString);
    }

    public void DeleteModStarterDiceSetBattleSaveKey(string characterName)
    {
        DeleteKey(characterName + modStarterDiceSetBattleString);
    }
    
    public struct ModBlessingsSetSave
    {
        public string PublishedId;
        public string SetId;
    }

    public void SaveModBlessingsSetSelection(ModBlessingsSetSave value, string characterName)
    {
        // Same key scheme, with blessing suffixes; saves request a store.
        SaveKey(characterName + modBlessingsSetSelectionString, value, true);
    }

    public ModBlessingsSetSave LoadModBlessingsSetSelection(string characterName)
    {
        return LoadKey<ModBlessingsSetSave>(characterName + modBlessingsSetSelectionString);
    }
    
    public bool HasModBlessingsSetSelectionSaveKey(string characterName)
    {
        return HasKey(characterName + modBlessingsSetSelectionString);
    }

    public void DeleteModBlessingsSetSelectionSaveKey(string characterName)
    {
        DeleteKey(characterName + modBlessingsSetSelectionString);
    }

    public void SaveModBlessingsSetBattle(ModBlessingsSetSave value, string characterName)
    {
        SaveKey(characterName + modBlessingsSetBattleString, value, true);
    }

    public ModBlessingsSetSave LoadModBlessingsSetBattle(string characterName)
    {
        // No default, so HasModBlessingsSetBattleSaveKey should be checked first.
        return LoadKey<ModBlessingsSetSave>(characterName + modBlessingsSetBattleString);
    }
    
    public bool HasModBlessingsSetBattleSaveKey(string characterName)
    {
        return HasKey(characterName + modBlessingsSetBattleString);
    }

    public void DeleteModBlessingsSetBattleSaveKey(string characterName)
    {
        DeleteKey(characterName + modBlessingsSetBattleString);
    }
    
    public struct ModSentinelsSetSave
    {
        public string PublishedId;
        public string SetId;
    }

    public void SaveModSentinelsSetSelection(ModSentinelsSetSave value, string characterName)
    {
        // Same key scheme, with sentinel suffixes; saves request a store.
        SaveKey(characterName + modSentinelsSetSelectionString, value, true);
    }

    public ModSentinelsSetSave LoadModSentinelsSetSelection(string characterName)
    {
        return LoadKey<ModSentinelsSetSave>(characterName + modSentinelsSetSelectionString);
    }
    
    public bool HasModSentinelsSetSelectionSaveKey(string characterName)
    {
        return HasKey(characterName + modSentinelsSetSelectionString);
    }

    public void DeleteModSentinelsSetSelectionSaveKey(string characterName)
    {
        DeleteKey(characterName + modSentinelsSetSelectionString);
    }

    public void SaveModSentinelsSetBattle(ModSentinelsSetSave value, string characterName)
    {
        SaveKey(characterName + modSentinelsSetBattleString, value, true);
    }

    public ModSentinelsSetSave LoadModSentinelsSetBattle(string characterName)
    {
        // No default, so HasModSentinelsSetBattleSaveKey should be checked first.
        return LoadKey<ModSentinelsSetSave>(characterName + modSentinelsSetBattleString);
    }
    
    public bool HasModSentinelsSetBattleSaveKey(string characterName)
    {
        return HasKey(characterName + modSentinelsSetBattleString);
    }

    public void DeleteModSentinelsSetBattleSaveKey(string characterName)
    {
        DeleteKey(characterName + modSentinelsSetBattleString);
    }
    #endregion GAME_SETTINGS
}
