/*
 * Runs the one-time startup of save data and unlock lists when its singleton wakes, guarded by a
 * static initialized flag so later instances skip it until ResetInitialize or
 * OnResetGameInitializer clears the flag. Initialize points ES3's default save path at the demo or
 * full save file, chooses between the current save and its backup by comparing the total playtime
 * read from each file's text, builds the save cache, and then loads progression, achievements and
 * discovery state. It also handles PS5 activity launch requests, routing each one to the menu, a
 * main menu transition or nothing, depending on the current scene and run type.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using Febucci.UI.Core;
using UnityEngine;

namespace Astrea
{
    public class GameInitializer : ReferenceSingleton<GameInitializer>
    {
        [Header("Assets")]
        [SerializeField] private SaveSystem saveSystem = null;
        [SerializeField] private PlayerProgressionData playerProgressionData = null;
        [SerializeField] private OmensListsList omensListsList = null;
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList = null;
        [SerializeField] private CompanionsListsList companionsListsList = null;
        [SerializeField] private CanvasAccessibility canvasAccessibility = null;

        [Header("Demo")]
        [SerializeField] private GameObject demoTimerCanvasPrefab = null;

        /// <summary>
        /// Static, so the value is kept across scene reloads and new instances of this component.
        /// </summary>
        public static bool initialized = false;
        /// <summary>
        /// Copied from GameController.IsDemo when initialization first runs.
        /// </summary>
        public static bool isDemo = false;
        
        /// <summary>
        /// Ensures the launch request handler is subscribed only once.
        /// </summary>
        private bool activityLaunchEventSetup = false;
        private const string MAIN_ACTIVITY_NAME = "Astrea";
        private const string DAILYRUN_ACTIVITY_NAME = "DailyRun";

        public static void ResetInitialize()
        {
            initialized = false;
        }

        public void LoadAchievementsEpicAndGoG()
        {
            AssetsReference.Instance.AchievementsList.LoadAllAchievements(this);
        }

        protected override void Awake()
        {
            base.Awake();

            // In a timed demo the timer canvas is created on every Awake, not only on the first
            // initialization.
            if (AssetsReference.Instance.GameController.IsDemo && AssetsReference.Instance.GameController.IsDemoWithTimer)
            {
                Instantiate(demoTimerCanvasPrefab);
            }

            Setup();
        }

        public void Setup()
        {
            if (!initialized)
            {        
                // The flag is set before the coroutine starts, so a second Setup call cannot start
                // another initialization.
                initialized = true;   
                isDemo = AssetsReference.Instance.GameController.IsDemo;
                StartCoroutine(Initialize());
            }

            // Accessibility setup runs on every call, whether or not initialization ran.
            canvasAccessibility?.Initialize(false);
        }
        public void OnResetGameInitializer()
        {
            initialized = false;
        }

        private IEnumerator Initialize()
        {
            // The save path is set first because FullPath below is read from the same default
            // settings.
            if (AssetsReference.Instance.GameController.IsDemo)
            {
                ES3Settings.defaultSettings.path = saveSystem.SaveFileNameDemo;
            }
            else
            {
                ES3Settings.defaultSettings.path = saveSystem.SaveFileName;
            }

            saveSystem.Initialize();

            string currentFilePath = ES3Settings.defaultSettings.FullPath;
            string backupFilePath = Path.Combine(Application.persistentDataPath, saveSystem.SaveBackupFileName);

            // A backup with more recorded playtime replaces the current file; if the cache cannot
            // be built from the current file, the backup is tried as well.
            if (GetIfNeedsToUseBackupFile(currentFilePath, backupFilePath))
            {
                TryToUseBackupFile();
            }
            else
            {
                try
                {
                    saveSystem.CreateCache();
                }
                catch
                {
                    TryToUseBackupFile();
                }
            }

            saveSystem.CreatePlayerPrefs();
            playerProgressionData.LoadPlayerProgression();

            // Full builds reset discovery and then load achievements, locked lists and discovered
            // items; demos only mark everything undiscovered.
            if (!AssetsReference.Instance.GameController.IsDemo)
            {
                AssetsReference.Instance.AchievementsList.LoadAllAchievements(this);
                omensListsList.SetAllBlessingsToUndiscovered();
                omensListsList.PopulateLockedOmenDatas();
                omensListsList.LoadDiscoveredBlessings();
                dicesRewardsListsList.SetAllDiceToUndiscovered();
                dicesRewardsListsList.PopulateLockedDice();
                dicesRewardsListsList.LoadDiscoveredDice();
                companionsListsList.LoadDiscoveredSentinels();
            }
            else
            {
                omensListsList.SetAllBlessingsToUndiscovered();
                dicesRewardsListsList.SetAllDiceToUndiscovered();
                companionsListsList.SetAllCompanionsToUndiscovered();
            }

            TAnimBuilder.InitializeGlobalDatabase();

            // The single yield comes last, so all of the work above runs in the coroutine's first
            // step.
            yield return null;
        }

        private void SetupPS5Activities()
        {
            bool playerFinishedAGame = AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.AstreaLevelsDefeated.Count > 0;
            Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState startingState =
                Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.None;
            
            Debug.Log("[KF Activity] Defeated Astrea: " + playerFinishedAGame.ToString());

            // Before the tutorial has been played the main activity starts NotStarted; after it,
            // PastCompleted or PastNotCompleted depending on whether any Astrea level has been
            // defeated.
            if (saveSystem.PlayerAlreadyPlayedTutorial())
            {
                startingState =
                    playerFinishedAGame
                        ? Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.PastCompleted
                        : Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.PastNotCompleted;
            }
            else
            {
                startingState = Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.NotStarted;
            }

            Ralleno.PS5ActivitiesSinglePlayerStateManager.AddActivity(MAIN_ACTIVITY_NAME, !playerFinishedAGame, startingState);

            // The daily run activity starts PastNotCompleted when the game controller is in a
            // daily run and NotStarted otherwise.
            Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState dailyRunActivityState = AssetsReference.Instance.GameController.IsDailyRun
                ? Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.PastNotCompleted
                : Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.NotStarted;

            Ralleno.PS5ActivitiesSinglePlayerStateManager.AddActivity(DAILYRUN_ACTIVITY_NAME, playerFinishedAGame, dailyRunActivityState);

            if (activityLaunchEventSetup == false)
            {
                activityLaunchEventSetup = true;

                AssetsReference.Instance.GameController.launchingActivity = false;
                Ralleno.PS5ActivitiesHelper.OnRequestLaunchActivity += OnReceivedLaunchActivityRequest;
            }
        }

        private void OnReceivedLaunchActivityRequest(int userID, string activityName)
        {
            Debug.Log("[KF Activity] On screen alert: Received launch activity request for activity [" + activityName + "]");

            GameController gameController = AssetsReference.Instance.GameController;

            // The request is ignored when there is no controller or a launch is already pending.
            if (gameController == null) { return; }
            if (gameController.launchingActivity) { return; }

            // Only a known and available activity marks a launch; any other name or an unavailable
            // activity returns without changing state.
            if (activityName == MAIN_ACTIVITY_NAME && Ralleno.PS5ActivitiesSinglePlayerStateManager.IsActivityAvailable(MAIN_ACTIVITY_NAME))
            {
                gameController.launchingActivity = true;
                gameController.activityType = GameController.ActivityType.MainActivity;
            }
            else if (activityName == DAILYRUN_ACTIVITY_NAME && Ralleno.PS5ActivitiesSinglePlayerStateManager.IsActivityAvailable(DAILYRUN_ACTIVITY_NAME))
            {
                gameController.launchingActivity = true;
                gameController.activityType = GameController.ActivityType.DailyRun;
            }
            else
            {
                return;
            }
            
            // On the main menu the menu object performs the launch; if none is found, the pending
            // launch is cleared.
            if (GameScenesUtils.IsMainMenu())
            {
                MainMenuPlatformSpecific menu = FindObjectOfType<MainMenuPlatformSpecific>();

                if (menu != null)
                {
                    menu.LaunchActivity();
                }
                else
                {
                    gameController.launchingActivity = false;
                    gameController.activityType = GameController.ActivityType.None;
                }
            }
            else if (GameScenesUtils.IsIntroCutscene())
            {
                // From the intro cutscene the player is sent to the main menu with the launch
                // flags left set.
                gameController.GoToMainMenu();
            }
            else if (!GameScenesUtils.IsSplashScreen())
            {
                // On the splash screen the request keeps its flags and nothing else happens. In
                // battle, a request for the other run type returns to the main menu, while a
                // request for the run type already being played clears the launch.
                if (GameScenesUtils.IsBattleScene())
                {
                    Debug.Log("[KF Activity] Is Daily Run: " + gameController.IsDailyRun.ToString());
                    
                    if (activityName == MAIN_ACTIVITY_NAME)
                    {
                        if (gameController.IsDailyRun)
                        {
                            gameController.GoToMainMenu();
                        }
                        else
                        {
                            gameController.launchingActivity = false;
                            gameController.activityType = GameController.ActivityType.None;
                            Debug.Log("[KF Activity] Already in the right run type.");
                        }
                    }
                    else if (activityName == DAILYRUN_ACTIVITY_NAME)
                    {
                        if (!gameController.IsDailyRun)
                        {
                            gameController.GoToMainMenu();
                        }
                        else
                        {
                            gameController.launchingActivity = false;
                            gameController.activityType = GameController.ActivityType.None;
                            Debug.Log("[KF Activity] Already in the right run type.");
                        }
                    }
                }
                else
                {
                    // In any other scene the pending launch is cleared.
                    gameController.launchingActivity = false;
                    gameController.activityType = GameController.ActivityType.None;
                    Debug.Log("[KF Activity] No level found.");
                }
            }
        }

        public void TestLaunchActivity(string activityName)
        {
            // Sends a request through the same handler with user ID 0.
            OnReceivedLaunchActivityRequest(0, activityName);
        }
        
        private bool GetIfNeedsToUseBackupFile(string currentFilePath, string backupFilePath)
        {
            // A missing file reads as 0 and an unreadable one as -1, so a current file at -1 and a
            // backup at 350.5 selects the backup, while equal values keep the current file.
            float totalPlaytimeCurrentFile = GetCurrentTotalPlayTime(currentFilePath);
            float totalPlaytimeBackupFile = GetCurrentTotalPlayTime(backupFilePath);
            Debug.Log("totalPlaytimeCurrentFile: " + totalPlaytimeCurrentFile.ToString() + " " +
                      "totalPlaytimeBackupFile: " + totalPlaytimeBackupFile.ToString());

            if (totalPlaytimeCurrentFile < totalPlaytimeBackupFile)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        private static float GetCurrentTotalPlayTime(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return 0f;
            }

            float totalPlaytime = 0f;

            try
            {
                string s = "";
                using (FileStream fs = File.OpenRead(filePath))
                using (StreamReader reader = new StreamReader(fs, Encoding.UTF8, true, 128))
                {
                    string line;
                    bool foundTotalPlaytimeData = false;
                    bool isDone = false;
                    // Scans until the first line containing TotalPlaytimeData, then takes the next
                    // later line containing value.
                    while ((line = reader.ReadLine()) != null && isDone == false)
                    {
                        if (line.Contains("TotalPlaytimeData") && foundTotalPlaytimeData == false)
                        {
                            foundTotalPlaytimeData = true;
                        }
                        else if (foundTotalPlaytimeData == true && line.Contains("value"))
                        {
                            s = line;
                            isDone = true;
                        }
                    }
                }

                // When no value line is found, the playtime stays 0. The number sits after the
                // second colon and before the closing brace: a:b:123.5} becomes b:123.5}, then
                // 123.5}, then 123.5, which is parsed with the invariant culture so the dot is the
                // decimal separator.
                if (s != string.Empty)
                {
                    //Remove text before begin of number
                    s = s.Substring(s.IndexOf(':') + 1);
                    s = s.Substring(s.IndexOf(':') + 1);

                    //Remove text after end of number
                    int idx = s.IndexOf('}');
                    s = s.Substring(0, idx);

                    totalPlaytime = float.Parse(s, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("GetCurrentTotalPlayTime Exception: " + ex.ToString());
                // Any read or parse failure gives -1, which ranks below a missing file's 0.
                totalPlaytime = -1;
            }

            return totalPlaytime;
        }

        private FileInfo GetFileInfo(string filePath)
        {
            if (File.Exists(filePath))
            {
                return new FileInfo(filePath);
            }

            return null;
        }

        private void TryToUseBackupFile()
        {
            // If restoring the backup fails, the save file is deleted; the cache is built in both
            // cases.
            if (saveSystem.TryToRestoreBackupFile())
            {
                Debug.Log("Backup restored.");
            }
            else
            {
                saveSystem.DeleteFile();
            }

            saveSystem.CreateCache();
        }
    }
}
