/*
 * Drives the battle scene's startup. Start first settles the run's saves and modifiers, branching
 * on new versus continued runs and daily versus normal runs. It then resets the listed
 * ScriptableObjects and the shared run data. Once the localization table is loaded,
 * OnLocalizedTableLoaded waits two frames and starts InitializeScene. That coroutine brings up the
 * runes panel, omens panel, player stats and companions with three-frame gaps, then
 * LoadSceneCurrentState either resumes a saved battle or moves on to dice drafting or the map. The
 * shared GameController's IsNewRun and IsDailyRun flags decide most of the branches.
 */
using Astrea.BattleActions;
using Astrea.GameStates;
using Astrea.RunModifiers;
using GalreNia.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// This won't be moved to DontDestroyobject to have its own OnDestroy() event call from SceneManager when exiting battle.
    /// </summary>
    public class BattleSceneInitializer : MonoBehaviour
    {

        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;

        [Header("Player")]
        [SerializeField] private GalreNia.Variables.GameObjectReference runesPanelGameObjectReference;
        /// <summary>
        /// InitializeScene fetches PlayerCorruptionStats and PlayerEffects from this object, so
        /// both components must be on it.
        /// </summary>
        [SerializeField] private GalreNia.Variables.GameObjectReference playerGameObjectReference;

        [Header("Assets")]
        [SerializeField] private MapHandler mapHandler;

        [Header("Events")]
        [SerializeField] private VoidEvent OnInitializeOmensPanel;
        [SerializeField] private VoidEvent OnInitializeCompanions;
        [SerializeField] private VoidEvent OnInitializeScenario;
        [SerializeField] private VoidEvent OnBattleSceneInitializedOnBattle;

        [Header("Resettable SOs")]
        [SerializeField] private MouseOverDetection mouseOverDetection;
        [SerializeField] private OnMouseOverChooseActionStateShowUnitName onMouseOverChooseActionStateShowUnitName;
        [SerializeField] private OnMouseOverChooseTarget[] onMouseOverChooseTargets;
        [SerializeField] private PlayerDiceInventoryData playerDicePool;
        [SerializeField] private PlayerDiceInventoryData playerDiscardPool;
        [SerializeField] private PlayerDiceInventoryData playerDrawPool;
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Astrea")]
        [SerializeField] private VoidEvent OnChangeToAstreaSecondPhaseScenario;
        [SerializeField] private VoidEvent OnChangeToAstreaFirstPhaseScenario;
        [SerializeField] private OmniSoulEffect omniSoulEffect;

        void Start()
        {
            GameController controller = ReferenceSingleton<AssetsReference>.Instance.GameController;

            // For a new run only, this settles the modifier and virtue save data before any
            // modifier is initialized below.
            if (controller.IsNewRun)
            {
                controller.ResetModsInBattle();
                controller.SaveSetModSelection();

                // Daily runs take their modifiers from the daily handler, and the modifiers' asset
                // names are saved under the current character's name.
                if (controller.IsDailyRun)
                {
                    List<string> modifiersToBeApplied = new List<string>();
                    List<RunModifier> runModifiers = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.RunModifiersHandler.ActiveRunModifiers;
                    for (int i = 0; i < runModifiers.Count; i++)
                        modifiersToBeApplied.Add(runModifiers[i].name);

                    saveSystem.SaveModifiersRunCustomizationBattle(modifiersToBeApplied, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
                }
                else
                {
                    // In a normal run, saved modifiers are cleared. The character's virtues
                    // customization is copied into the battle save if one exists; otherwise the
                    // battle key is deleted, so the battle save holds no virtues entry for this
                    // character.
                    saveSystem.ResetRunModifiers();

                    if (saveSystem.HasVirtuesRunCustomizationSaveKey(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName))
                    {
                        RuneSaves runeSaves = saveSystem.LoadVirtuesRunCustomization(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
                        saveSystem.SaveVirtuesRunCustomizationBattle(runeSaves, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
                    }
                    else
                        saveSystem.DeleteVirtuesRunCustomizationBattleSaveKey(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
                }
            }

            // This runs for new and continued runs alike, after the save adjustments above and
            // before the new-run or continue asset setup.
            ReferenceSingleton<RunModifiersManager>.Instance.InitializeRunModifiers();

            if (controller.IsNewRun)
            {
                // Modifiers get one hook before ResetAssetsToDefaultState and another after it.
                // Swapping these calls would move modifier setup to the other side of the reset.
                ReferenceSingleton<RunModifiersManager>.Instance.InitializeRunModifiersNewRunBeforeResetAssetsToDefaultState();
                controller.ResetAssetsToDefaultState();

                if (controller.IsDailyRun == false)
                    controller.CheckTutorial();

                ReferenceSingleton<RunModifiersManager>.Instance.InitializeRunModifiersNewRun();
            }
            else
                controller.InitializeAssetsContinueBattleSceneInitializer();

            // This comes after asset setup and before scene initialization starts, so
            // InitializeScene works on freshly reset ScriptableObjects.
            ResetSOs();

            // If the table is already loaded, initialization starts now. Otherwise nothing in
            // Start begins it, and it waits for a call to the public OnLocalizedTableLoaded.
            if (ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded == true)
                OnLocalizedTableLoaded();

            // When launched from an activity whose kind doesn't match the loaded run, the game
            // returns to the main menu. Examples are the main activity with a daily run loaded, or
            // the daily-run activity with a normal run, provided that activity is available.
            if (controller.launchingActivity == true)
            {
                if ((controller.activityType == GameController.ActivityType.MainActivity && controller.IsDailyRun && Ralleno.PS5ActivitiesSinglePlayerStateManager.IsActivityAvailable("Astrea"))
                    || (controller.activityType == GameController.ActivityType.DailyRun && controller.IsDailyRun == false && Ralleno.PS5ActivitiesSinglePlayerStateManager.IsActivityAvailable("DailyRun")))
                    controller.GoToMainMenu();
            }
        }

        /// <summary>
        /// Besides the serialized assets, this also resets the player's run data and the game-state
        /// ScriptableObjects held by GameStateManager.
        /// </summary>
        private void ResetSOs()
        {
            onMouseOverChooseActionStateShowUnitName.OnReset();
            mouseOverDetection.OnReset();
            for (int i = 0; i < onMouseOverChooseTargets.Length; i++)
                onMouseOverChooseTargets[i].OnReset();
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.OnReset();
            playerDicePool.OnReset();
            playerDrawPool.OnReset();
            playerDiscardPool.OnReset();
            currentCompanions.OnReset();
            currentCorruptedAnimals.OnReset();
            ReferenceSingleton<GameStateManager>.Instance.ResetGameStateSOs();
        }

        /// <summary>
        /// Three-frame waits space the steps. Player corruption stats and effects are initialized
        /// only after the omens panel event, and companions only after those.
        /// </summary>
        private IEnumerator InitializeScene()
        {
            runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>().Initialize();
            yield return InvokeAlternatives.WaitForFrames(3);

            OnInitializeOmensPanel.Raise();
            yield return InvokeAlternatives.WaitForFrames(3);

            playerGameObjectReference.value.GetComponent<PlayerCorruptionStats>().Initialize();
            playerGameObjectReference.value.GetComponent<PlayerEffects>().Initialize();

            OnInitializeCompanions.Raise();
            yield return InvokeAlternatives.WaitForFrames(3);

            // The draw amount with omen modifiers is computed after omens and companions are set
            // up and just before the saved scene state loads.
            ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDrawDiceAmountWithOmensModifiers();

            LoadSceneCurrentState();
        }

        private void LoadSceneCurrentState()
        {
            // A save taken mid-battle resumes that battle; otherwise the run continues from
            // outside battle.
            if(saveSystem.IsOnBattle())
            {
                mapHandler.SetBattleScene();
                OnInitializeScenario.Raise();
                OnBattleSceneInitializedOnBattle.Raise();

                // For the Astrea's heart boss, the saved phase flag picks the scenario. Phase two
                // also forces the current battle's corrupted animals to the second-phase set.
                if(mapHandler.IsOnAstreasHeart && mapHandler.BossBattle)
                {
                    if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase)
                    {
                        OnChangeToAstreaSecondPhaseScenario.Raise();
                        omniSoulEffect.SetForcedCurrentBattleCorruptedAnimalsToAstreaSecondPhase();
                    }
                    else
                        OnChangeToAstreaFirstPhaseScenario.Raise();
                }

                // The continue flag is set before SetupScene runs, so the battle setup that
                // follows sees it.
                ReferenceSingleton<BattleHandler>.Instance.SetInitializingBattleFromContinue(true);
                mapHandler.CurrentBattleSceneSetup.SetupScene();
            }
            else
            {
                // Outside battle, a draft-dice modifier that hasn't drafted yet this run starts
                // drafting and raises the scenario event; in every other case the game goes to the
                // map state.
                if (ReferenceSingleton<RunModifiersManager>.Instance.DraftDiceRunModifier != null && saveSystem.IsDiceAlreadyDraftedStartOfTheRun() == false)
                {
                    ReferenceSingleton<RunModifiersManager>.Instance.DraftDiceRunModifier.StartDraftingDice();
                    OnInitializeScenario.Raise();
                }
                else
                    ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.MapState);
            }
        }

        /// <summary>
        /// This waits two frames, then runs InitializeScene as a coroutine on this component, so
        /// destroying or disabling this object halts the chain.
        /// </summary>
        public void OnLocalizedTableLoaded()
        {
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 2, () =>
            {
                StartCoroutine(InitializeScene());
            });
        }
    }
}
