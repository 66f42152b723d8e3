/*
 * Shows what a character level-up unlocks, and has two further modes that show only a character
 * unlock or only difficulty unlocks. Awake registers three prefabs with the pool and sets the
 * unlockables game state. Initialize looks up the level's unlock entry, takes pooled items into
 * unlockablesHolder, tracks them in unlockablesInstances, records discoveries and builds the note
 * text. ContinueButtonPressed branches on the mode flags. On the level-up path it may show a
 * second page for a character unlock before fading out and notifying LevelUpPanel and
 * CharacterXPGaugePanel. The unlock loop sound and the music snapshot start on each entry and stop
 * before each final fade-out.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using GalreNia;
using NaughtyAttributes;
using Spine.Unity;
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class UnlockablesPanel : MonoBehaviour 
    {
        /// <summary>
        /// Objects currently shown in the holder. Initialize appends to this list without clearing
        /// it, and the level-up exit paths return its entries to the pool and then clear it.
        /// Difficulty mode fills it with icon objects that are deactivated rather than pooled.
        /// </summary>
        [SerializeField] List<GameObject> unlockablesInstances = new List<GameObject>();
        /// <summary>
        /// Localization keys for the three possible note lines built in Initialize.
        /// </summary>
        private const string startingTelescopeChestNoteID = "StartingTelescopeChestNote";
        private const string newDiceActionNoteID = "NewDiceActionNote";
        private const string newBlessingNoteID = "NewBlessingNote";

        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem=default;

        [Header("Components and Assets")]
        [SerializeField] private GameObject omenRewardInstanceUnlockablePrefab=default;
        [SerializeField] private GameObject diceFaceInstance2DUnlockablePrefab=default;
        [SerializeField] private GameObject nodeViewUnlockablePrefab=default;
        [SerializeField] private Transform unlockablesHolder=default;
        [SerializeField] private FadeCanvasGroup unlockablesHolderFadeCanvasGroup=default;
        [SerializeField] private TextMeshProUGUI unlockedText=default;
        [SerializeField] private GalreNia.Events.VoidEvent OnDisableUnlockableVFXParticleEmissionController=default;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup=default;
        [SerializeField] private FadeCanvasGroup continueButtonfadeCanvasGroup=default;
        [SerializeField] private TextMeshProUGUI unlockablesNoteText=default;
        [SerializeField] [HideIf("orionUnlockCutsceneOrFinalVictoryDemo")] private LevelUpPanel levelUpPanel=default;
        [SerializeField] [HideIf("orionUnlockCutsceneOrFinalVictoryDemo")] private CharacterXPGaugePanel characterXPGaugePanel=default;
        [SerializeField] [HideIf("orionUnlockCutsceneOrFinalVictoryDemo")] private VictoryDefeatScorePanel victoryDefeatScorePanel=default;
        /// <summary>
        /// Read by the NaughtyAttributes HideIf conditions, so the three panel references disappear
        /// from the inspector when the cutscene or demo flag is set.
        /// </summary>
        private bool orionUnlockCutsceneOrFinalVictoryDemo
        {
            get { return orionUnlockCutscene||finalVictoryDemo; }
            }

        [Header("Starting Blessing And Dice")]
        [SerializeField]private NodeViewData[] nodeViewDatas=default;
        [Header("Character Unlock")]
        [SerializeField]private SkeletonGraphic characterUnlockedSkeletonGraphic=default;
        [SerializeField]private FadeCanvasGroup characterUnlockedPanelFadeCanvasGroup=default;
        [SerializeField]private TextMeshProUGUI characterNameText=default;
        [SerializeField]private UnlockableVFX characterUnlockableVFX=default;
        [Header("Discovered Item System")]
        [SerializeField]private OmensListsList omensListsList=default;
        [SerializeField]private DicesRewardsListsList dicesRewardsListsList=default;
        [Header("Difficulty Level")]
        [SerializeField]private DifficultyLevelIconAndLevelPanelUnlockables anomalyLevelDifficultyLevelIconAndLevelPanelUnlockables=default;
        [SerializeField]private DifficultyLevelIconAndLevelPanelUnlockables astreaLevelDifficultyLevelIconAndLevelPanelUnlockables=default;

        public FadeCanvasGroup ContinueButtonfadeCanvasGroup => continueButtonfadeCanvasGroup;

        public List<GameObject> UnlockablesInstances => unlockablesInstances;

        /// <summary>
        /// 1-based level. Both Initialize and the level-up path of ContinueButtonPressed read entry
        /// characterLevelUPLevel - 1.
        /// </summary>
        int characterLevelUPLevel = 0;
        /// <summary>
        /// On the level-up path with unlockCharacter, the first press shows the character page and
        /// sets this flag, and the second press closes the panel. Only that branch assigns it, and
        /// only to true.
        /// </summary>
        bool characterUnlockedAnimationAppeared;
        /// <summary>
        /// The mode flags below are checked in ContinueButtonPressed ahead of the level-up path,
        /// with difficulty mode tested first.
        /// </summary>
        private bool characterUnlockedOnly;
        private bool difficultyUnlockedOnly;
        
        [Header("SFX")]
        [SerializeField] private EventReference unlockScreenLoopSFX = default;
        /// <summary>
        /// Passed by ref to SFXHandler so the instance started on entry is the same one stopped on
        /// exit.
        /// </summary>
        FMOD.Studio.EventInstance unlockScreenLoopSFXEventInstance;

        [Header("Orion Unlock Cutscene")]
        [SerializeField] private bool orionUnlockCutscene=default;
        [SerializeField] [ShowIf("orionUnlockCutscene")]private GalreNia.Events.VoidEvent OnOrionUnlockCutsceneUnlockablesPanelContinueButtonPressed=default;
        
        [Header("Discovered Item System")]
        [SerializeField] private GameObject dailyRunAndRunCustomizationUnlockables=default;

        [Header("Analytics")]
        [SerializeField] private TimerStatistics totalPlaytime=default;
        [SerializeField] private GameController gameController=default;
        
        [Header("Demo")]
        [SerializeField] private bool finalVictoryDemo=default;
        [SerializeField][ShowIf("finalVictoryDemo")] private GalreNia.Events.VoidEvent OnDemoUnlockablesPanelContinueButtonPressed=default;
        
        /// <summary>
        /// The pools are registered here because Initialize pulls objects by prefab name.
        /// </summary>
        private void Awake()
        {
            ReferenceSingleton<PoolHandler>.Instance.AddPool(omenRewardInstanceUnlockablePrefab);
            ReferenceSingleton<PoolHandler>.Instance.AddPool(diceFaceInstance2DUnlockablePrefab);
            ReferenceSingleton<PoolHandler>.Instance.AddPool(nodeViewUnlockablePrefab);
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.PlayerUnlockablesState);
        }
        
        /// <summary>
        /// Opens the panel for a normal level-up. The continue button appears 0.7 s later through
        /// SetContinueButtonGameObjectTrueWithDelay.
        /// </summary>
        public void Initialize(int characterLevelUPLevel)
        {
	        ToggleUnlockScreenLoop(true);
	        
	        // Reset to fully visible, because character-only mode sets these texts to alpha 0 and
	        // the character page of the level-up path fades them to 0.
	        unlockedText.SetAlpha(1);
	        unlockablesNoteText.SetAlpha(1);
		    
            this.characterLevelUPLevel = characterLevelUPLevel;
            gameObject.SetActive(true);
            
            SetContinueButtonGameObjectTrueWithDelay();

            string specificsNote = ""; 
		    
            // Levels are 1-based and the array is 0-based, so level 3 reads element 2. A level of
            // 0 or below falls outside the array.
            CharacterLevelUnlockables characterLevelUnlockable =
	            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression.CharacterLevelUnlockables[characterLevelUPLevel-1];
		    
            // This kind of entry shows every element of nodeViewDatas, a fixed set from the
            // inspector, and ignores the entry's dice faces and omens.
            if (characterLevelUnlockable.startingBlessingAndDice)
            {
                for (int i = 0; i < nodeViewDatas.Length; i++)
                {
                    GameObject nodeGameObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(nodeViewUnlockablePrefab.name, unlockablesHolder);
                    MinorNodeView minorNodeView = nodeGameObject.GetComponent<MinorNodeView>();
                    minorNodeView.SetData(nodeViewDatas[i]);
                    unlockablesInstances.Add(nodeGameObject);
                }
                
                specificsNote = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(startingTelescopeChestNoteID);
            }
            else
            {
                // The two loops are wrapped in actions so showDieFaceBeforeOmen only has to swap
                // the call order. That order is the order the pooled objects are taken into the
                // holder.
                Action dieFaceUnlocks = () =>
                {
                    for (int i = 0; i < characterLevelUnlockable.diceFaces.Length; i++)
                    {
                        GameObject omenGameObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceFaceInstance2DUnlockablePrefab.name, unlockablesHolder);
                        DiceFaceInstance2D diceFaceInstance2D = omenGameObject.GetComponent<DiceFaceInstance2D>();
                        diceFaceInstance2D.Initialize(null, characterLevelUnlockable.diceFaces[i], CompendiumItemState.Discovered);
                        
                        // Action values are shown only when either value is above zero. Values 0
                        // and 2 show them, and 0 and 0 hide them.
                        diceFaceInstance2D.ToggleActionValues(characterLevelUnlockable.diceFaces[i].ActionValue>0||characterLevelUnlockable.diceFaces[i].SecondActionValue>0);
                        
                        unlockablesInstances.Add(omenGameObject);
                    }
                };

                Action omenUnlocks = () =>
                {
                    for (int i = 0; i < characterLevelUnlockable.omenDatas.Length; i++)
                    {
                        GameObject omenGameObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(omenRewardInstanceUnlockablePrefab.name, unlockablesHolder);
                        OmenRewardInstance omenRewardInstance = omenGameObject.GetComponent<OmenRewardInstance>();
                        omenRewardInstance.Initialize(characterLevelUnlockable.omenDatas[i]);
                        unlockablesInstances.Add(omenGameObject);
                    }
                };
                
                if (characterLevelUnlockable.showDieFaceBeforeOmen)
                {
                    dieFaceUnlocks.Invoke();
                    omenUnlocks.Invoke();
                }
                else
                {
                    omenUnlocks.Invoke();
                    dieFaceUnlocks.Invoke();
                }
			    
                // Discovery is recorded only for non-empty arrays, so empty unlock lists are
                // skipped.
                if (characterLevelUnlockable.diceFaces.Length!=0)
                {
                    dicesRewardsListsList.DiceFacesDiscovered(characterLevelUnlockable.diceFaces);
                }
			    
                if (characterLevelUnlockable.omenDatas.Length!=0)
                {
                    omensListsList.BlessingsDiscovered(characterLevelUnlockable.omenDatas.DuplicateAsList());
                }

                // With both dice faces and omens, the note has two lines: dice action, then
                // blessing. With only one kind it has that single line, and with neither it stays
                // empty.
                if (characterLevelUnlockable.diceFaces.Length!=0&&characterLevelUnlockable.omenDatas.Length!=0)
                {
                    specificsNote = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(newDiceActionNoteID);
                    specificsNote += "\n";
                    specificsNote += ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(newBlessingNoteID);
                }
                else if (characterLevelUnlockable.diceFaces.Length!=0)
                {
                    specificsNote = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(newDiceActionNoteID);
                }
                else if (characterLevelUnlockable.omenDatas.Length!=0)
                {
                    specificsNote = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(newBlessingNoteID);
                }
            }

            // Input is registered here at once and again in the delayed continue-button callback,
            // after the button becomes active.
            ReferenceSingleton<InputManager>.Instance.InitializeUnlockablesPanel(this);
            unlockablesNoteText.SetText(specificsNote);
        }

        /// <summary>
        /// True starts the menu pause snapshot and the loop sound, and false stops both. Each
        /// closing branch of ContinueButtonPressed calls it with false. The first press that opens
        /// the character page does not, so the sound keeps playing across both pages.
        /// </summary>
        private void ToggleUnlockScreenLoop(bool value)
        {
	        if (value)
	        {
		        BackgroundMusic.instance.StartSnapshotMenuPauseEventInstance();
		        ReferenceSingleton<SFXHandler>.Instance.PlayLoopableSFX(ref unlockScreenLoopSFXEventInstance,
			        unlockScreenLoopSFX);
	        }
	        else
	        {
		        BackgroundMusic.instance.StopSnapshotMenuPauseEventInstance();
		        ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref unlockScreenLoopSFXEventInstance);
	        }
        }

        /// <summary>
        /// Entry point for a standalone character unlock. It sets up the panel first, then fills
        /// the character page.
        /// </summary>
        public void InitializeCharacterUnlockedOnly(Character character)
        {
            InitializeCharacterUnlockedOnly();
            PopulateCharacterUnlocked(character);
        }

        /// <summary>
        /// The heading and note are hidden because only the character page is shown in this mode.
        /// </summary>
        void InitializeCharacterUnlockedOnly()
        {
            characterUnlockedOnly = true;
            unlockedText.SetAlpha(0);
            unlockablesNoteText.SetAlpha(0);
            InitializeUnlockablesPanelCharacterOrDifficultyOnly();
        }

        /// <summary>
        /// Shared set-up for the character-only and difficulty-only modes. It does not touch the
        /// unlockables list.
        /// </summary>
        private void InitializeUnlockablesPanelCharacterOrDifficultyOnly()
        {
            gameObject.SetActive(true);
            SetContinueButtonGameObjectTrueWithDelay();
            ToggleUnlockScreenLoop(true);
        }
        
        /// <summary>
        /// After 0.7 s the continue button is activated and input is registered again, so
        /// navigation can include the button.
        /// </summary>
        private void SetContinueButtonGameObjectTrueWithDelay()
        {
            InvokeAlternatives.Invoke(this, 0.7f, () =>
            {
                continueButtonfadeCanvasGroup.gameObject.SetActive(true);
                ReferenceSingleton<InputManager>.Instance.InitializeUnlockablesPanel(this);
            });
        }

        /// <summary>
        /// The shown text joins name and title, for example "Name, Title". The skeleton asset is
        /// assigned before Initialize(true) so the graphic rebuilds from the new character's data.
        /// </summary>
        void PopulateCharacterUnlocked(Character character)
        {
            characterNameText.text = $"{character.LocalizedCharacterName}, {character.LocalizedTitle}";
            characterUnlockedSkeletonGraphic.skeletonDataAsset = character.AnimationData.SkeletonDataAsset;
            characterUnlockedSkeletonGraphic.Initialize(true);
            characterUnlockableVFX.TryActivateUnlockableVFX();
            characterUnlockedPanelFadeCanvasGroup.gameObject.SetActive(true);
            characterUnlockedPanelFadeCanvasGroup.Fade();
            character.CharacterSFXData.PlayerTalkingSFX();
            CharacterUnlockedAnalytics(character);
        }
        
        /// <summary>
        /// Analytics are sent only when an agreement key exists, the stored agreement loads as true
        /// and the game is not a demo. Failing any of these returns without recording.
        /// </summary>
        void CharacterUnlockedAnalytics(Character character)
        {
            if (!saveSystem.HasAgreementSaveKey())
            {
                return;
            }

            if (!saveSystem.LoadAgreement())
            {
                return;
            }
            
	        if (!gameController.IsDemo)
	        {
		        totalPlaytime.LoadStatisticsData("", false);
		        float totalPlayTime = totalPlaytime.data.value;
		        ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK("CharacterUnlocked", new Dictionary<string, object>()
		        {
			        {"Character", character.CharacterName},
			        {"TotalPlayTime",totalPlayTime}
		        });
		        Debug.Log("===== Character Unlocked Analytics Flushed =====");	
	        }
        }

        /// <summary>
        /// Difficulty-only mode. The note key depends on the hidden-level flag, and the alphas are
        /// set after the shared set-up. The list is cleared so it holds only the icons unlocked
        /// this time.
        /// </summary>
        public void InitializeDifficultyUnlockedOnly(bool anomalyLevelUnlocked,bool astreaLevelUnlocked,bool hiddenDifficultyLevelUnlocked)
        {
	        unlockablesNoteText.SetText(ReferenceSingleton<LocalizationManager>.Instance.
		        GetLocalizedString(hiddenDifficultyLevelUnlocked?"HiddenDifficultyLevelNote":"NewDifficultyLevelUnlocked"));
	        
	        difficultyUnlockedOnly = true;
	        InitializeUnlockablesPanelCharacterOrDifficultyOnly();
	        unlockedText.SetAlpha(1);
	        unlockablesNoteText.SetAlpha(1);
	        
	        unlockablesInstances.Clear();
	        if (anomalyLevelUnlocked)
	        {
		        anomalyLevelDifficultyLevelIconAndLevelPanelUnlockables.Initialize(hiddenDifficultyLevelUnlocked);
		        unlockablesInstances.Add(anomalyLevelDifficultyLevelIconAndLevelPanelUnlockables.ZoomableIcon.gameObject);
	        }
		    
            
	        if (astreaLevelUnlocked)
	        {
		        astreaLevelDifficultyLevelIconAndLevelPanelUnlockables.Initialize(hiddenDifficultyLevelUnlocked);
		        unlockablesInstances.Add(astreaLevelDifficultyLevelIconAndLevelPanelUnlockables.ZoomableIcon.gameObject);

		        // When the unlocked Astrea level number is exactly 2, the extra unlockables are
		        // shown and a line is appended to the note set above.
		        if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.GetAstreaLevelUnlockedNumberForUnlockables()==2)
		        {
			        dailyRunAndRunCustomizationUnlockables.gameObject.SetActive(true);
			        unlockablesNoteText.text += "\n" +ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("DailyRunAndRunCustomizationUnlocked");
		        }
	        }
        }

        /// <summary>
        /// Every branch starts the continue button fade, then waits unlockableExitDelay (0.15 s)
        /// before the rest of its exit runs.
        /// </summary>
        public void ContinueButtonPressed()
        {
            float unlockableExitDelay = 0.15f;
		    
            // The flag is cleared first, so a later opening is not handled as difficulty mode.
            // After the fade-out, the icons and extras are hidden and the score panel is told to
            // check for a character unlock next.
            if (difficultyUnlockedOnly)
            {
                difficultyUnlockedOnly = false;
	            continueButtonfadeCanvasGroup.Fade(); OnDisableUnlockableVFXParticleEmissionController.Raise();
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance,unlockableExitDelay,() =>
                {
	                ToggleUnlockScreenLoop(false);
		            fadeCanvasGroup.Fade(false, () =>
                    {
                        anomalyLevelDifficultyLevelIconAndLevelPanelUnlockables.gameObject.SetActive(false);
                        astreaLevelDifficultyLevelIconAndLevelPanelUnlockables.gameObject.SetActive(false);
			            dailyRunAndRunCustomizationUnlockables.gameObject.SetActive(false);
                        victoryDefeatScorePanel.ScoreAndXPAnimationsEndedCheckCharacterUnlocked();
                    });
                });
            }
            else if (characterUnlockedOnly)
            {
                continueButtonfadeCanvasGroup.Fade();
                // In the Orion cutscene setup, the event is raised immediately and the loop stops
                // 0.4 s later. The panel itself is not faded here.
                if (orionUnlockCutscene)
                {
                    InvokeAlternatives.Invoke(this,0.4f,() =>
                    {
	                    ToggleUnlockScreenLoop(false);
                    });
                    OnOrionUnlockCutsceneUnlockablesPanelContinueButtonPressed.Raise();
                }
                else
                {
	                OnDisableUnlockableVFXParticleEmissionController.Raise();
                    InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance,unlockableExitDelay, () =>
                    {
	                    ToggleUnlockScreenLoop(false);
                        fadeCanvasGroup.Fade(false, () =>
                        {
                            // A demo final victory hands control to the demo event. Otherwise the
                            // score panel shows its buttons and resets the run start.
                            if (finalVictoryDemo)
                            {
                                OnDemoUnlockablesPanelContinueButtonPressed.Raise();
                            }
                            else
                            {
                                victoryDefeatScorePanel.AfterScoreXPAndCharacterUnlockedAnimationShowButtonsAndResetStartRun();
                            }
                        });
                    });
                }
            }
            else
            {
                // Reads the same entry that Initialize used, through the stored level.
                CharacterLevelUnlockables characterLevelUnlockable =
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression.CharacterLevelUnlockables[characterLevelUPLevel - 1];

                if (characterLevelUnlockable.unlockCharacter)
                {
                    // First press: the list page fades out, its pooled objects go back to the
                    // pool, and the character page fills in. The continue button then fades back
                    // in and input is registered again.
                    if (!characterUnlockedAnimationAppeared)
                    {
                        characterUnlockedAnimationAppeared = true;
                        continueButtonfadeCanvasGroup.Fade();
                        OnDisableUnlockableVFXParticleEmissionController.Raise();
                        InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance,unlockableExitDelay, () =>
                        {
                            StartCoroutine(unlockedText.FadeSprite(0,0.4f));
                            StartCoroutine(unlockablesNoteText.FadeSprite(0,0.4f));
                            
                            unlockablesHolderFadeCanvasGroup.Fade(false, () =>
                            {
                                for (int i = 0; i < unlockablesInstances.Count; i++)
                                {
                                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(unlockablesInstances[i]);
                                }
                                unlockablesInstances.Clear();
                                Character character =characterLevelUnlockable.character;
                                PopulateCharacterUnlocked(character);
                                continueButtonfadeCanvasGroup.Fade(true);
                                ReferenceSingleton<InputManager>.Instance.InitializeUnlockablesPanel(this);
                            });
                        });
                    }
                    else
                    {
                        // Second press: the pooled items were already returned on the first press.
                        // Only the level-up and gauge panels are notified, and the character page
                        // is deactivated.
                        continueButtonfadeCanvasGroup.Fade();
			
                        OnDisableUnlockableVFXParticleEmissionController.Raise();
                        InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance,unlockableExitDelay, () =>
                        {
	                        ToggleUnlockScreenLoop(false);
                            fadeCanvasGroup.Fade(false, () =>
                            {
                                levelUpPanel.UnlockablesPanelFadeOutEnded();
                                characterXPGaugePanel.UnlockablesPanelFadeOutEnded();
                                characterUnlockedPanelFadeCanvasGroup.gameObject.SetActive(false);
                            });
                        });
                    }
                }
                else
                {
                    // No character unlock: after the fade-out, the other panels are notified and
                    // the shown items are returned to the pool and the list is cleared.
                    continueButtonfadeCanvasGroup.Fade();
                    OnDisableUnlockableVFXParticleEmissionController.Raise();
                    InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance,unlockableExitDelay, () =>
                    {
	                    ToggleUnlockScreenLoop(false);
                        fadeCanvasGroup.Fade(false, () =>
                        {
                            levelUpPanel.UnlockablesPanelFadeOutEnded();
                            characterXPGaugePanel.UnlockablesPanelFadeOutEnded();
                            for (int i = 0; i < unlockablesInstances.Count; i++)
                            {
                                ReferenceSingleton<PoolHandler>.Instance.StoreObject(unlockablesInstances[i]);
                            }
                            unlockablesInstances.Clear();
                        });
                    });
                }
            }
        }
    }
}
