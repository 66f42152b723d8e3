/*
 * Drives the run lifecycle from a single asset: starting, continuing and retrying runs, resetting
 * every run asset to its start state, and moving between the main menu, intro cutscene and battle
 * scene. Scene changes go through TransitionCanvas, and starting, continuing or retrying a run
 * also schedules a save backup for the next frame. It carries demo, debug and run-mode flags that
 * other code reads and sets, copies the current character's mod selections into their battle save
 * slots, and refreshes the PS5 activity states whenever the battle scene is loaded.
 */
using Astrea.BattleActions;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using Rewired;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GameController", menuName = "Data/Handlers/GameController", order = 0)]
    public class GameController : ScriptableObject
    {
        [Header("Assets")]
        [SerializeField] private MapHandler mapHandler = null;
        [SerializeField] private PlayerDiceInventoryData dicePool = null;
        [SerializeField] private PlayerDiceInventoryData diceBag = null;
        [SerializeField] private PlayerDiceInventoryData discard = null;
        [SerializeField] private PlayerDiceInventoryData oncePerBattleDice = null;
        [SerializeField] private PlayerCurrentOmens currentOmens = null;
        [SerializeField] private CurrentCompanions currentCompanions = null;
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes = null;
        [SerializeField] private SaveSystem saveSystem = null;
        [SerializeField] private BoolReference shuffleOmenActiveBoolReference = null;
        [SerializeField] private OmensListsList omensListsList = null;
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList = null;
        [SerializeField] private PlayerScoreXPData playerScoreXPData = null;
        [SerializeField] private RepeatedEventsList repeatedEventsList = null;

        [Header("Events")]
        [SerializeField] private VoidEvent OnTurnContinueGameButtonOn = null;
        [SerializeField] private VoidEvent OnStopCurrentBGM = null;

        [Header("Demo")] 
        [SerializeField] private bool isDemo = false;
        [SerializeField] private Character cellariusCharacter = null;
        [SerializeField] private bool isEventDemo = false;
        [SerializeField, ShowIf("isEventDemo")] private bool isEventDemoCellariusStartsUnlocked = false; 
        [SerializeField, ShowIf("isEventDemo")] private bool isEventDemoWithDebug = false; 
        [SerializeField] private bool isDemoWithTimer = false;

        [Header("Release Build with Debug")] 
        [SerializeField] private bool isReleaseBuildWithDebug = false;

        [Header("Debug")]
        [SerializeField] private BattleCorruptedAnimals currentBattleCorruptedAnimals = null;
        [SerializeField] private bool mobileInputEditorDebugMode = false;

        //===============
        //Not serialized
        //===============

        public bool isNewRun = false;
        private bool isDailyRun = false;
        private bool isModEnabled = false;

        /// <summary>
        /// Set by the activity launch handler to the requested activity; UpdatePS5ActivityStates
        /// puts it back to None once the battle scene load is requested.
        /// </summary>
        public ActivityType activityType = ActivityType.None;
        /// <summary>
        /// True while an activity launch is pending; the launch handler ignores further requests
        /// while it is set.
        /// </summary>
        public bool launchingActivity = false;

        public bool IsDemo
        {
            get
            {
                return isDemo;
            }
        }

        public void SetDemo(bool value)
        {
            isDemo = value;
        }

        public bool IsEventDemo
        {
            get
            {
                return isEventDemo;
            }
        }

        /// <summary>
        /// Clears all three event demo flags together, so the two dependent options cannot stay on
        /// without isEventDemo.
        /// </summary>
        public void DisableIsEventDemo()
        {
            isEventDemo = false;
            isEventDemoCellariusStartsUnlocked = false;
            isEventDemoWithDebug = false;
        }

        public bool IsEventDemoCellariusStartsUnlocked
        {
            get
            {
                return isEventDemoCellariusStartsUnlocked;
            }
        }

        public bool IsEventDemoWithDebug
        {
            get
            {
                return isEventDemoWithDebug;
            }
        }

        public bool IsDemoWithTimer
        {
            get
            {
                return isDemoWithTimer;
            }
        }

        public void DisableIsDemoWithTimer()
        {
            isDemoWithTimer = false;
        }

        public bool IsReleaseBuildWithDebug
        {
            get
            {
                return isReleaseBuildWithDebug;
            }
        }

        public void SetIsReleaseBuildWithDebug(bool value)
        {
            isReleaseBuildWithDebug = value;
        }

        public bool MobileInputEditorDebugMode
        {
            get
            {
                return mobileInputEditorDebugMode;
            }
        }

        public void SetMobileInputEditorDebugMode(bool value)
        {
            mobileInputEditorDebugMode = value;
        }
        
        public bool IsNewRun
        {
            get
            {
                return isNewRun;
            }
        }

        public void SetIsNewRun(bool value)
        {
            isNewRun = value;
        }

        public bool IsDailyRun
        {
            get
            {
                return isDailyRun;
            }
        }

        public void SetIsDailyRun(bool value)
        {
            isDailyRun = value;
        }

        public bool IsModEnabled
        {
            get
            {
                return isModEnabled;
            }
        }

        public void SetModEnabled(bool value)
        {
            isModEnabled = value;
        }

        /// <summary>
        /// Loads the battle scene flagged as a new run, then schedules a save backup for the next
        /// frame.
        /// </summary>
        public void NewGame()
        {
            GoToBattleScene(true);
            StoreBackup();
        }

        /// <summary>
        /// Deletes the battle copies of the current character's four mod sets (virtues, starter
        /// dice, blessings, sentinels), removing each key only when it exists.
        /// </summary>
        public void ResetModsInBattle()
        {
            string characterName = AssetsReference.Instance.PlayerRunData.CurrentCharacter.CharacterName;
            
            if (saveSystem.HasModVirtuesSetBattleSaveKey(characterName))
            {
                saveSystem.DeleteModVirtuesSetBattleSaveKey(characterName);
            }

            if (saveSystem.HasModStarterDiceSetBattleSaveKey(characterName))
            {
                saveSystem.DeleteModStarterDiceSetBattleSaveKey(characterName);
            }

            if (saveSystem.HasModBlessingsSetBattleSaveKey(characterName))
            {
                saveSystem.DeleteModBlessingsSetBattleSaveKey(characterName);
            }
            
            if (saveSystem.HasModSentinelsSetBattleSaveKey(characterName))
            {
                saveSystem.DeleteModSentinelsSetBattleSaveKey(characterName);
            }
        }

        /// <summary>
        /// Copies each of the current character's four selection sets into its battle slot; a set
        /// with no saved selection is skipped, so whatever battle copy it already has is left as it
        /// is.
        /// </summary>
        public void SaveSetModSelection()
        {
            SaveStarterDiceSetModSelection();
            SaveVirtueSetModSelection();
            SaveBlessingsSetModSelection();
            SaveSentinelsSetModSelection();
        }
        
        private void SaveStarterDiceSetModSelection()
        {
            string characterName = AssetsReference.Instance.PlayerRunData.CurrentCharacter.CharacterName;
            
            if (saveSystem.HasModStarterDiceSetSelectionSaveKey(characterName))
            {
                SaveSystem.ModStarterDiceSetSave modStarterDiceSetSave = saveSystem.LoadModStarterDiceSetSelection(characterName);
                saveSystem.SaveModStarterDiceSetBattle(modStarterDiceSetSave, characterName);
            }
        }

        private void SaveVirtueSetModSelection()
        {
            string characterName = AssetsReference.Instance.PlayerRunData.CurrentCharacter.CharacterName;
            
            if (saveSystem.HasModVirtuesSetSelectionSaveKey(characterName))
            {
                SaveSystem.ModVirtuesSetSave modVirtueSetSave = saveSystem.LoadModVirtuesSetSelection(characterName);
                saveSystem.SaveModVirtuesSetBattle(modVirtueSetSave, characterName);
            }
        }

        private void SaveBlessingsSetModSelection()
        {
            string characterName = AssetsReference.Instance.PlayerRunData.CurrentCharacter.CharacterName;
            
            if (saveSystem.HasModBlessingsSetSelectionSaveKey(characterName))
            {
                SaveSystem.ModBlessingsSetSave modBlessingsSetSave = saveSystem.LoadModBlessingsSetSelection(characterName);
                saveSystem.SaveModBlessingsSetBattle(modBlessingsSetSave, characterName);
            }
        }
        
        private void SaveSentinelsSetModSelection()
        {
            string characterName = AssetsReference.Instance.PlayerRunData.CurrentCharacter.CharacterName;
            
            if (saveSystem.HasModSentinelsSetSelectionSaveKey(characterName))
            {
                SaveSystem.ModSentinelsSetSave modSentinelsSetSave = saveSystem.LoadModSentinelsSetSelection(characterName);
                saveSystem.SaveModSentinelsSetBattle(modSentinelsSetSave, characterName);
            }
        }
        
        /// <summary>
        /// Same scene load as NewGame, but no backup is scheduled.
        /// </summary>
        public void NewGameAfterTutorialEventDemo()
        {
            GoToBattleScene(true);
        }

        /// <summary>
        /// An event demo played with the Cellarius character skips the tutorial check; otherwise a
        /// player who has not yet played the tutorial is put into the tutorial setup.
        /// </summary>
        public void CheckTutorial()
        {
            if (isDemo && isEventDemo && AssetsReference.Instance.PlayerRunData.CurrentCharacter == cellariusCharacter)
            {
                return;
            }

            if (!saveSystem.PlayerAlreadyPlayedTutorial())
            {
                SetIsOnTutorial();
            }
        }

        [Button]
        private void SetIsOnTutorial()
        {
            // Forces the tutorial battle setup and points the map tracker at the first area and
            // node before the on-battle flag is saved as true.
            mapHandler.SetOverrideSetBattleScene(true);
            mapHandler.SetTutorialSetup();
            mapHandler.MapPlayerTracker.CurrentAreaLevelIndex = 0;
            mapHandler.MapPlayerTracker.CurrentNodeIndex = 0;

            saveSystem.SaveOnBattle(true);
        }

        [Button]
        public void ContinueGame()
        {
            // The saved run is loaded before the battle scene load starts with isNewRun false.
            LoadRun();

            GoToBattleScene(false);
            OnStopCurrentBGM.Raise();

            StoreBackup();
        }

        private void LoadRun()
        {
            // The discard and bag are reset to their start-of-run state before LoadRunData runs.
            discard.OnResetToStartRunState(false);
            diceBag.OnResetToStartRunState(false);
            saveSystem.LoadRunData();
        }

        /// <summary>
        /// Repopulates the unlocked blessing and dice lists using the daily run flag and rebuilds
        /// the map for a continued battle.
        /// </summary>
        public void InitializeAssetsContinueBattleSceneInitializer()
        {
            omensListsList.PopulateCurrentCharacterUnlockedOmenTierOmenDatas(isDailyRun);
            dicesRewardsListsList.PopulateAnyAndCurrentCharacterUnlockedDiceTierDiceList(isDailyRun);
            mapHandler.PopulateMap();
        }

        public void SetupContinueButton()
        {
            //if data exists and tutorial has been complete
            if (saveSystem.HasRunSeedKey() && saveSystem.PlayerAlreadyPlayedTutorial())
            {
                OnTurnContinueGameButtonOn.Raise();
            }
        }

        public void TryAgain()
        {
            // A daily run retry repeats the daily setup (passing false) before the new run starts;
            // a normal retry goes straight to the battle scene.
            if (isDailyRun)
            {
                AssetsReference.Instance.DailyRunHandler.SetupDailyRun(false);
            }

            GoToBattleScene(true);

            StoreBackup();
        }

        public void GoToIntroCutscene()
        {
            // From the battle scene, leaving is deferred one frame and battle state is torn down
            // first; from any other scene it fades straight to the target.
            if (GameScenesUtils.IsBattleScene())
            {
                SaveBattleSceneAndGoToNextScene(GameScenesUtils.INTRO_CUTSCENE);
            }
            else
            {
                TransitionCanvas.Instance.FadeTransitionLoadSceneAsync(GameScenesUtils.INTRO_CUTSCENE);
            }
        }

        public void GoToMainMenu()
        {
            if (GameScenesUtils.IsBattleScene())
            {
                SaveBattleSceneAndGoToNextScene(GameScenesUtils.MAIN_MENU);
            }
            else
            {
                TransitionCanvas.Instance.FadeTransitionLoadSceneAsync(GameScenesUtils.MAIN_MENU);
            }
        }

        private void SaveBattleSceneAndGoToNextScene(int nextScene)
        {
            // Everything runs one frame later through the coroutine handler: settings, the battle
            // scene override, the debug battle flag, sound effects, pause and music are reset
            // before the scene load, and the backup is scheduled after it, which defers it by yet
            // another frame.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, new UnityAction(() =>
            {
                SettingsPanel.alreadyInitialized = false;
                mapHandler.SetOverrideSetBattleScene(false);
                currentBattleCorruptedAnimals.DebugBattle = false;
                ReferenceSingleton<SFXHandler>.Instance.StopAllSFX();
                ReferenceSingleton<InputManager>.Instance.SetPauseGame(false);
                BackgroundMusic.instance.OnStopCurrentBGM();
                BackgroundMusic.instance.GameResume();
                TransitionCanvas.Instance.FadeTransitionLoadSceneAsync(nextScene);
                StoreBackup();
            }), false);
        }

        private void GoToBattleScene(bool isNewRun)
        {
            // isNewRun is stored before the load starts so the battle scene can read it; the
            // activity update right after the load request also clears any pending activity
            // launch.
            SetIsNewRun(isNewRun);

            TransitionCanvas.Instance.FadeTransitionLoadSceneAsync(GameScenesUtils.BATTLE_SCENE);

            UpdatePS5ActivityStates();
        }

        [Button]
        public void ResetAssetsToDefaultState()
        {
            // Daily runs keep their existing seed; only normal runs generate a new one.
            if (isDailyRun == false)
            {
                AssetsReference.Instance.PlayerRunStats.GenerateSeed();
            }

            // The map and repeated events are reset and saved first, and the map is populated only
            // after the pre-populate run data reset and the two hidden anomaly boss flags have
            // been cleared.
            mapHandler.OnResetToStartRunState();
            mapHandler.SetOverrideSetBattleScene(false);
            repeatedEventsList.OnResetToStartRunState();
            saveSystem.SaveRepeatedEvents(false);

            AssetsReference.Instance.PlayerRunData.OnResetToStartRunStateBeforeMapPopulate();
            saveSystem.SaveHiddenAnomalyLevelSecondBossPackageName(false);
            saveSystem.SaveHiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss(false);
            mapHandler.PopulateMap();

            // The rest of the run data, the Astrea phase flag, the active star index and the run
            // stats are reset after the map is populated.
            saveSystem.SaveOnBattle(false);
            AssetsReference.Instance.PlayerRunData.OnResetToStartRunState();
            saveSystem.SaveAstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase(false);
            saveSystem.ResetActiveStarIndexIntReference();
            AssetsReference.Instance.PlayerRunStats.OnResetToStartRunState();

            // Daily runs keep the dice pool, runes and dice reward lists; the bag, discard,
            // once-per-battle dice, omens and companions are reset for every run type.
            if (isDailyRun == false)
            {
                dicePool.OnResetToStartRunState(false);
            }

            diceBag.OnResetToStartRunState(false);
            discard.OnResetToStartRunState(false);
            oncePerBattleDice.OnResetToStartRunState(false);
            currentOmens.OnResetToStartRunState();
            currentCompanions.OnResetToStartRunState();

            if (isDailyRun == false)
            {
                playerCurrentRunes.OnResetToStartRunState();
            }

            playerScoreXPData.OnResetToStartRunState();
            shuffleOmenActiveBoolReference.SetValue(false);
            // The blessing lists are repopulated for every run type, always passing false.
            omensListsList.PopulateCurrentCharacterUnlockedOmenTierOmenDatas(false);

            if (isDailyRun == false)
            {
                dicesRewardsListsList.PopulateAnyAndCurrentCharacterUnlockedDiceTierDiceList(false);
            }

            // Everything reset above is written out by the single SaveRunData call at the end.
            saveSystem.SaveRunData();
        }

        private void StoreBackup()
        {
            // The backup is taken one frame later through the coroutine handler, after the current
            // frame's changes have been made.
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, new UnityAction(() =>
            {
                saveSystem.StoreBackupFile();
            }), false);
        }
        
        private void UpdatePS5ActivityStates()
        {
            // Updates both activities and then clears the launch flags, which ends any activity
            // launch that led to this scene load.
            UpdateMainActivity();
            UpdateDailyRunActivity();

            launchingActivity = false;
            activityType = ActivityType.None;
        }
        
        public void UpdateMainActivity()
        {
            // A character with at least one Astrea level defeated counts as having finished a
            // game.
            bool playerFinishedAGame = AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.AstreaLevelsDefeated.Count > 0;
            
            Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState startingState =
                Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.None;

            // The main activity is PastCompleted after a finished game and PastNotCompleted before
            // one; the second argument is true only while no game has been finished.
            startingState =
                playerFinishedAGame
                    ? Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.PastCompleted
                    : Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.PastNotCompleted;
                
            Ralleno.PS5ActivitiesSinglePlayerStateManager.SetActivityState("Astrea", !playerFinishedAGame, startingState,
                Ralleno.PS5ActivitiesHelper.PS5ActivityOutcome.Completed);
        }
        
        public void UpdateDailyRunActivity()
        {
            bool playerFinishedAGame = AssetsReference.Instance.PlayerRunData.CurrentCharacterProgression.AstreaLevelsDefeated.Count > 0;
            Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState objState =
                Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.None;
            
            //Player is/was in daily run mode
            if (playerFinishedAGame && isDailyRun)
            {
                objState = Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.Running;
            }
            else if (Ralleno.PS5ActivitiesSinglePlayerStateManager.GetActivityState("DailyRun") != Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.Running)
            {
                objState = Ralleno.PS5ActivitiesSinglePlayerStateManager.ActivityState.NotStarted;
            }
            
            Ralleno.PS5ActivitiesSinglePlayerStateManager.SetActivityState("DailyRun", playerFinishedAGame, objState,
                Ralleno.PS5ActivitiesHelper.PS5ActivityOutcome.Completed);
        }
        
        /// <summary>
        /// Which activity a launch request asked for; None when no launch is pending.
        /// </summary>
        public enum ActivityType
        {
            None,
            MainActivity,
            DailyRun
        }
    }
}
