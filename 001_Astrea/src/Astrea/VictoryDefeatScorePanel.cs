/*
 * Runs the end-of-run score screen. Initialize records victory or defeat, reads the current
 * character's level and the run's score XP, and picks a max-level or a levelling path. It also
 * works out which difficulty levels this run unlocks. The rest of the flow is a chain of animation
 * callbacks and button presses: score list, XP gauge, any number of level-up presses, the
 * difficulty continue button, the Moonie/Cellarius continue button, then final unlocks and saving.
 * Fields such as characterLevel, remainingXP, the unlock flags and currentButton carry state
 * between steps, and currentButton is what joystick input is pointed at. Character progression is
 * written only in AfterScoreXPAndCharacterUnlockedAnimationShowButtonsAndResetStartRun and
 * EndOfTheRunSaving; the animation steps change display fields only.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class VictoryDefeatScorePanel : MonoBehaviour
    {
        #region Fields

        [Header("Animation")]
        [SerializeField] private float delayToStartGainXpAnimationWhenNoLevelUp;

        [Header("Assets")]
        [SerializeField] private PlayerScoreXPData playerScoreXPData;
        [SerializeField] private Character moonie;
        [SerializeField] private Character cellarius;
        [SerializeField] private Character orion;
        [SerializeField] private SaveSystem saveSystem;
        [SerializeField] private PlayerProgressionData playerProgressionData;
        [SerializeField] private GameController gameController;
        [SerializeField] private MapHandler mapHandler;
        /// <summary>
        /// For both assets, DifficultyLevelDatas.Length - 1 is handled as the hidden top level and
        /// MaxNonHiddenLevel as the highest regular level.
        /// </summary>
        [SerializeField] private DifficultyLevel anomalyLevel;
        [SerializeField] private DifficultyLevel astreaLevel;
        [SerializeField] private CurrentCompanions currentCompanions;

        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private GameObject levelUpButton;
        [SerializeField] private GameObject tryAgainMainMenuButtonsHolder;
        [SerializeField] private CharacterXPGaugePanel characterXPGaugePanel;
        [SerializeField] private ScoreXPPanel scoreXPPanel;
        [SerializeField] private LevelUpPanel levelUpPanel;
        [SerializeField] private GameObject difficultyLevelContinueButton;
        /// <summary>
        /// Shown only after a Moonie run while Cellarius is still locked.
        /// </summary>
        [SerializeField] private GameObject afterMoonieScoreXPAnimationContinueButton;
        [SerializeField] private UnlockablesPanel unlockablesPanel;
        [SerializeField] private SaveRunStatsComponent saveRunStatsComponent;
        [SerializeField] private VictoryDefeatAnalytics victoryDefeatAnalytics;

        [Header("Achievements")]
        [SerializeField] private AchievementData sixSidedMasteryAchievementData;

        /// <summary>
        /// Level read at Initialize and never changed afterwards. The XP save, unlock checks and
        /// analytics use it as the before-run level.
        /// </summary>
        private int characterBeforeScoreLevel;

        /// <summary>
        /// Display level that the animation steps advance, one level per level-up.
        /// </summary>
        private int characterLevel;
        private int characterCurrentLevelXP;
        private int runScoreXP;
        /// <summary>
        /// XP still to apply after the gauge fills a level. Each further level-up reduces it until
        /// it can no longer fill a level.
        /// </summary>
        private int remainingXP;
        private bool cellariusUnlocked;
        private bool victory;

        /// <summary>
        /// These three flags are set only by CheckAnomalyAndAstreaLevelUnlocked. They drive the
        /// difficulty panel, and CheckAndSaveAnomalyLevelAndAstreaLevelUnlocked persists them.
        /// </summary>
        private bool anomalyLevelUnlocked;
        private bool astreaLevelUnlocked;
        private bool hiddenDifficultyLevelUnlocked;

        /// <summary>
        /// The button most recently shown, so joystick input knows which button to press.
        /// </summary>
        private GameObject currentButton;
        public GameObject CurrentButton => currentButton;

        #endregion

        #region Startup and Initialization

        public void Initialize(bool victory)
        {
            // Must be stored before CheckAnomalyAndAstreaLevelUnlocked and the final save, which
            // both branch on it.
            this.victory = victory;
            gameObject.SetActive(true);
            fadeCanvasGroup.Fade(true);

            Character character = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;
            characterBeforeScoreLevel = character.GetCharacterLevel();
            characterLevel = characterBeforeScoreLevel;

            runScoreXP = playerScoreXPData.GetRunScoreXP();
            scoreXPPanel.Initialize(runScoreXP);

            // Level 6 is the cap everywhere in this class: the gauge, the carry-over loop and the
            // mastery check all compare against 6.
            if(characterLevel == 6)
            {
                CharacterOnMaxLevelInitialize();
            }
            else
            {
                CharacterNotOnMaxLevelInitialize();
            }

            // Only sets flags here. Nothing is saved until EndOfTheRunSaving.
            CheckAnomalyAndAstreaLevelUnlocked();
        }

        /// <summary>
        /// Sets the unlock flags from the run's outcome, whether the map reached Astrea's Heart,
        /// and the run's levels compared with the character's unlocked levels. A defeat can unlock
        /// only an anomaly level, and only on the Heart.
        /// </summary>
        private void CheckAnomalyAndAstreaLevelUnlocked()
        {
            if (victory)
            {
                CharacterProgression characterProgression = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression;
                if (mapHandler.IsOnAstreasHeart)
                {
                    if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel == anomalyLevel.MaxNonHiddenLevel
                    && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel == astreaLevel.MaxNonHiddenLevel)
                    {
                        // Heart victory at both max regular levels unlocks everything, including
                        // the hidden level, but only when every other character has already done
                        // the same.
                        if (playerProgressionData.AllCharactersButCurrentDefeatedMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime())
                        {
                            //Unlock all Anomaly and Astrea levels
                            anomalyLevelUnlocked = true;
                            astreaLevelUnlocked = true;
                            hiddenDifficultyLevelUnlocked = true;
                        }
                    }
                    else
                    {
                        //Player defeated the Astrea HEART for the first time or it was the previous unlocked level
                        if (characterProgression.UnlockedAstreaLevel != astreaLevel.DifficultyLevelDatas.Length - 1 &&
                            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel == characterProgression.UnlockedAstreaLevel
                            && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel != astreaLevel.MaxNonHiddenLevel) //No need to check it on the next level
                        {
                            //Unlock next Astrea level
                            astreaLevelUnlocked = true;
                        }

                        // A Heart victory below the max pair can unlock the next Astrea level and
                        // the next anomaly level independently.
                        if (IsAnomalyLevelUnlocked())
                        {
                            anomalyLevelUnlocked = true;
                        }
                    }
                }
                else
                {
                    // A victory off the Heart can still unlock the next anomaly level.
                    if (IsAnomalyLevelUnlocked())
                    {
                        anomalyLevelUnlocked = true;
                    }
                    
                    //Unlock Astrea difficulty level when first defeating the game with Orion
                    if (characterProgression.UnlockedAstreaLevel == -1 && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == orion)
                    {
                        // UnlockedAstreaLevel -1 marks a character with no Astrea level yet. Only
                        // an Orion win off the Heart sets the flag in that case.
                        astreaLevelUnlocked = true;
                    }
                }
            }
            else
            {
                // On a defeat, only a loss on Astrea's Heart is checked, and only for the anomaly
                // level.
                if (mapHandler.IsOnAstreasHeart && IsAnomalyLevelUnlocked())
                {
                    anomalyLevelUnlocked = true;
                }
            }
        }

        /// <summary>
        /// True only when the run was played at exactly the character's unlocked anomaly level,
        /// that level is not the last index, and the run level is not MaxNonHiddenLevel. Example
        /// with 6 level datas and MaxNonHiddenLevel 4: unlocked 2 and run 2 gives true; run 1 gives
        /// false; unlocked 5 gives false.
        /// </summary>
        private bool IsAnomalyLevelUnlocked()
        {
            //Check anomaly
            CharacterProgression characterProgression = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression;
            if(characterProgression.UnlockedAnomalyLevel == anomalyLevel.DifficultyLevelDatas.Length - 1) return false;
            if(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel == anomalyLevel.MaxNonHiddenLevel) return false;
            
            //Player defeated the Anomaly HEART for the first time or it was the previous unlocked level
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel == characterProgression.UnlockedAnomalyLevel)
            {
                //Unlock next Anomaly level
                return true;
            }
            return false;
        }

        private void CharacterOnMaxLevelInitialize()
        {
            // At the cap the gauge shows level 6 with 0/0 XP. No gain animation runs, so the flow
            // goes straight to the difficulty check after the score list.
            characterXPGaugePanel.Initialize(6, 0, 0);
            InvokeAlternatives.Invoke(this, delayToStartGainXpAnimationWhenNoLevelUp, delegate
            {
                scoreXPPanel.StartScoreXPListAnimation(ScoreAndXPAnimationsEndedCheckDifficultyLevelUnlocked);
            });
        }

        private void CharacterNotOnMaxLevelInitialize()
        {
            Character character = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;
            // XP earned inside the current level, not the lifetime total. The gauge and the
            // carry-over arithmetic both work in these per-level units.
            characterCurrentLevelXP = character.GetCharacterCurrentLevelXP(characterLevel);
            int nextLevelXP = character.GetCharacterNextLevelXP(characterLevel);
            characterXPGaugePanel.Initialize(characterLevel, characterCurrentLevelXP, nextLevelXP);

            //No XP animation when active modifiers or initialized as daily challenge
            if(ReferenceSingleton<AssetsReference>.Instance.RunModifiersHandler.ActiveRunModifiers.Count > 0
            || gameController.IsDailyRun)
            {
                // With run modifiers or a daily run, only the score list animates and no XP is
                // gained here. The save step skips XP under the same condition.
                InvokeAlternatives.Invoke(this, delayToStartGainXpAnimationWhenNoLevelUp, delegate
                {
                    scoreXPPanel.StartScoreXPListAnimation(ScoreAndXPAnimationsEndedCheckDifficultyLevelUnlocked);
                });
            }
            else
            {
                // Example: 30 XP in level, 50 run score, 60 needed gives 80, which is at least 60,
                // so the level goes up and the gauge fills to 60.
                int charFinalXP = characterCurrentLevelXP + runScoreXP;
                if (charFinalXP >= nextLevelXP)
                {
                    characterLevel++;
                    // Clamped so the gauge stops at a full bar. The overflow is handled later
                    // through remainingXP.
                    charFinalXP = nextLevelXP;
                    levelUpPanel.Initialize(characterLevel);
                }

                InvokeAlternatives.Invoke(this, delayToStartGainXpAnimationWhenNoLevelUp, delegate
                {
                    scoreXPPanel.StartScoreXPListAnimation(delegate
                    {
                        characterXPGaugePanel.GainXPAnimation(charFinalXP, delegate
                        {
                            // Re-tests the unclamped sum because charFinalXP was capped above.
                            // Continuing the example, remainingXP = 50 - (60 - 30) = 20.
                            if (characterCurrentLevelXP + runScoreXP >= nextLevelXP)
                            {
                                remainingXP = runScoreXP - (nextLevelXP - characterCurrentLevelXP);//Carry over XP
                                levelUpButton.SetActive(true);
                                currentButton = levelUpButton;
                                // Points joystick input at this panel so the just-shown level-up
                                // button can be pressed with a pad.
                                ReferenceSingleton<InputManager>.Instance.InitializeVictoryDefeatScorePanelJoystickInput(this);
                            }
                            else
                            {
                                //XP animations ended 
                                ScoreAndXPAnimationsEndedCheckDifficultyLevelUnlocked();
                            }
                        });
                    });
                });
            }
        }

        /// <summary>
        /// Fades the level-up button and starts the gauge zoom. That animation calls
        /// GaugeZoomOutAnimationEnded, which continues with any carry-over XP.
        /// </summary>
        public void LevelUpButtonPressed()
        {
            levelUpButton.GetComponent<FadeCanvasGroup>().Fade(false);
            characterXPGaugePanel.LevelUpButtonPressedPlayGaugeZoomAnimation();
        }

        //On LevelUpButtonPressed
        //Called on SCORE_CirculatorPanel's GaugeZoom animation
        public void GaugeZoomOutAnimationEnded()
        {
            AfterLevelUpAnimationCheckRemainingXP();
        }

        //Called after LevelUp animation
        private void AfterLevelUpAnimationCheckRemainingXP()
        {
            //Leveled up more than once with remaining XP
            if (remainingXP > 0 && characterLevel < 6)
            {
                // Each extra level starts at 0 XP. Continuing the example, 20 remaining and 40
                // needed fills the gauge to 20 and ends. With 50 remaining, the level goes up
                // again and 10 is kept. The loop stops at level 6 or when the remaining XP cannot
                // fill a level.
                characterCurrentLevelXP = 0;
                Character character = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;
                int nextLevelXP = character.GetCharacterNextLevelXP(characterLevel);
                characterXPGaugePanel.Initialize(characterLevel, characterCurrentLevelXP, nextLevelXP);
                
                int charFinalXP = characterCurrentLevelXP + remainingXP;
                if (charFinalXP >= nextLevelXP)
                {
                    characterLevel++;
                    charFinalXP = nextLevelXP;
                    levelUpPanel.Initialize(characterLevel);
                }

                characterXPGaugePanel.GainXPAnimation(charFinalXP, delegate
                {
                    if (characterCurrentLevelXP + remainingXP >= nextLevelXP)
                    {
                        // Subtracts only what this level consumed, so repeated presses keep
                        // shrinking remainingXP.
                        remainingXP -= (nextLevelXP - characterCurrentLevelXP); //Carry over XP
                        levelUpButton.SetActive(true);
                        currentButton = levelUpButton;
                        ReferenceSingleton<InputManager>.Instance.InitializeVictoryDefeatScorePanelJoystickInput(this);
                    }
                    else
                    {
                        //XP animations ended 
                        ScoreAndXPAnimationsEndedCheckDifficultyLevelUnlocked();
                    }
                });
            }
            else
            {
                //XP animations ended 
                ScoreAndXPAnimationsEndedCheckDifficultyLevelUnlocked();
            }
        }

        /// <summary>
        /// Shows the difficulty continue button when an anomaly or Astrea level was unlocked;
        /// otherwise goes straight to the character unlock step.
        /// </summary>
        private void ScoreAndXPAnimationsEndedCheckDifficultyLevelUnlocked()
        {
            if(anomalyLevelUnlocked || astreaLevelUnlocked)
            {
                CharacterProgression characterProgression = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression;
                
                //We don't want to show anything if Astrea level unlocked and UnlockedAnomalyLevel is -1 on the current character, on that case we want to show the options panel and stop there
                if(!astreaLevelUnlocked && anomalyLevelUnlocked && characterProgression.UnlockedAnomalyLevel == -1
                && playerProgressionData.IsAnyCharacterWitUnlockedAnomalyLevelHigherThanMinusOne())
                {
                    // When only an anomaly level was unlocked, the character has none yet (-1),
                    // and another character already has one, the difficulty panel is skipped.
                    ScoreAndXPAnimationsEndedCheckCharacterUnlocked();
                    return;
                }
                
                // The difficulty panel appears only after this button is pressed.
                difficultyLevelContinueButton.SetActive(true);
                currentButton = difficultyLevelContinueButton;
                ReferenceSingleton<InputManager>.Instance.InitializeVictoryDefeatScorePanelJoystickInput(this);
            }
            else
            {
                ScoreAndXPAnimationsEndedCheckCharacterUnlocked();
            }
        }

        public void DifficultyLevelContinueButtonPressed()
        {
            difficultyLevelContinueButton.GetComponent<FadeCanvasGroup>().Fade(false);
            
            bool showAnomalyLevelUnlockedText = anomalyLevelUnlocked;
            
            //We don't want to show anything if Astrea level unlocked and UnlockedAnomalyLevel is -1 on the current character, insted we want to show the options panel and optionally the astrea panel
            if (astreaLevelUnlocked && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression.UnlockedAnomalyLevel == -1)
            {
                // With an Astrea unlock on a character whose anomaly level is -1, the anomaly text
                // is suppressed even if the flag is set.
                showAnomalyLevelUnlockedText = false;
            }
            
            // Passes hiddenDifficultyLevelUnlocked as well, which only the Heart full-unlock case
            // sets.
            unlockablesPanel.InitializeDifficultyUnlockedOnly(showAnomalyLevelUnlockedText, astreaLevelUnlocked, hiddenDifficultyLevelUnlocked);
        }
        
        //Called on SCORE_Circulator at XP gain animation end, once after each score animation item is fully setted up using SCORE_CirculatorScoreXPSetup
        //If no score XP animation, it's called after start depictioning score UI
        //Called after unlockablesPanelContinueButton at level up screen
        public void ScoreAndXPAnimationsEndedCheckCharacterUnlocked()
        {
            //Cellarius unlocked
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == moonie)
            {
                // Only a Moonie run with Cellarius still locked adds the extra continue step.
                // Every other case goes straight to the final step.
                if (!cellarius.CharacterProgression.CharacterUnlocked)
                {
                    afterMoonieScoreXPAnimationContinueButton.SetActive(true);
                    currentButton = afterMoonieScoreXPAnimationContinueButton;
                    ReferenceSingleton<InputManager>.Instance.InitializeVictoryDefeatScorePanelJoystickInput(this);
                    
                    // Records intent only. The actual Cellarius unlock happens in the final step
                    // and is skipped for modifier or daily runs.
                    cellariusUnlocked = true;
                }
                else
                {
                    AfterScoreXPAndCharacterUnlockedAnimationShowButtonsAndResetStartRun();
                }
            }
            else
            {
                AfterScoreXPAndCharacterUnlockedAnimationShowButtonsAndResetStartRun();
            }
        }

        public void AfterMoonieScoreXPAnimationContinueButtonPressed()
        {
            afterMoonieScoreXPAnimationContinueButton.GetComponent<FadeCanvasGroup>().Fade(false);
            // Shows the Cellarius unlock panel only if the flag set in
            // ScoreAndXPAnimationsEndedCheckCharacterUnlocked is on.
            if (cellariusUnlocked)
            {
                unlockablesPanel.InitializeCharacterUnlockedOnly(cellarius);
            }
        }

        public void AfterScoreXPAndCharacterUnlockedAnimationShowButtonsAndResetStartRun()
        {
            // In the demo, Cellarius is unlocked directly, and XP, Orion and achievement
            // processing is skipped.
            if (gameController.IsDemo)
            {
                //Unlock Cellarius
                playerProgressionData.UnlockCharacter(cellarius, true);
            }
            else
            {
                //Unlock Orion
                if (victory && playerProgressionData.AllCharactersButOrionAndCurrentCharacterReachedAstreaHeart())
                {
                    // Orion can unlock only on a victory, once every character other than Orion
                    // and the current one has reached Astrea's Heart.
                    playerProgressionData.UnlockOrion();
                }

                //Sync changes
                if(ReferenceSingleton<AssetsReference>.Instance.RunModifiersHandler.ActiveRunModifiers.Count == 0 && gameController.IsDailyRun == false)
                {
                    // Starts from the pre-run level, so a max-level character still reaches the
                    // mastery check below.
                    int characterLevelAfterScoreProcessing = characterBeforeScoreLevel;
                    
                    //Character hasn't max level
                    if (characterBeforeScoreLevel < 6)
                    {
                        CharacterProgression characterProgression = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression;
                        
                        // XP is added, then clamped to GetXPSumAmount. Example: 900 stored, 200
                        // run score, 1000 sum gives 1100, clamped to 1000.
                        characterProgression.CharacterXP += runScoreXP;
                        int sum = characterProgression.GetXPSumAmount();
                        characterProgression.CharacterXP = Mathf.Min(characterProgression.CharacterXP, sum);
                        saveSystem.SaveCurrentCharacterXP();
                        // The level is re-read from the saved XP rather than taken from the
                        // animated characterLevel.
                        characterLevelAfterScoreProcessing = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.GetCharacterLevel();

                        if (cellariusUnlocked)
                        {
                            //Unlock Cellarius
                            playerProgressionData.UnlockCharacter(cellarius, true);
                        }
                        else if (characterLevelAfterScoreProcessing > 0)
                        {
                            // Queried with the animated characterLevel. A null result means no
                            // level unlockable grants a character.
                            var characterLevelUnlockables = characterProgression.GetCharacterLevelUnlockablesUnlockCharacterOnCurrentOrLowerLevels(characterLevel);
                            if (characterLevelUnlockables != null)
                            {
                                playerProgressionData.UnlockCharacter(characterLevelUnlockables.character, true);
                            }
                        }
                    }
                    
                    //Character has Max level
                    if (characterLevelAfterScoreProcessing == 6)
                    {
                        //Unlock character mastery achievement
                        ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement.MasteryAchievementData.Unlock(true);

                        // Six Sided mastery also requires every character at the cap. Each
                        // character's own mastery is unlocked first.
                        if (playerProgressionData.AllCharactersOnMaxLevel())
                        {
                            //Unlock six sided mastery achievement
                            sixSidedMasteryAchievementData.Unlock(true);
                        }
                    }
                }
            }

            // Saving finishes before the try-again and main-menu buttons appear.
            EndOfTheRunSaving();

            tryAgainMainMenuButtonsHolder.SetActive(true);
            // Joystick input moves from this panel to the buttons holder.
            ReferenceSingleton<InputManager>.Instance.InitializeTryAgainMainMenuButtonsHolderJoystickInput(tryAgainMainMenuButtonsHolder.GetComponent<TryAgainMainMenuButtonsHolder>());
        }

        /// <summary>
        /// Public, so it can run outside the normal panel flow. StoreCachedFile is called last,
        /// after every other save call here.
        /// </summary>
        public void EndOfTheRunSaving()
        {
            //Delete run seed save for Save and quit run promotion
            saveSystem.DeleteRunSeedSave(true);

            //Save run stats
            if (!gameController.IsDemo)
            {
                // Run data is read here for the stats save, which runs after the difficulty
                // progress update.
                bool runAstreasHeartEnabled = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreasHeartEnabled;
                int runAstreaLevel = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel;
                
                CheckAndSaveAnomalyLevelAndAstreaLevelUnlocked();
                saveRunStatsComponent.SaveRunStats(victory, runScoreXP, runAstreasHeartEnabled, runAstreaLevel);
            }

            //Send Analytics
            SendEndOfTheRunAnalytics(victory, runScoreXP, characterBeforeScoreLevel, characterLevel);

            //Save tutorial as shown
            if (!ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DisableSentinelDiceTutorialRunWarning)
            {
                //Save tutorial as shown when player starts game using some companion
                if (currentCompanions.RuntimeCompanions.Count > 0)
                {
                    saveSystem.SaveSentinelTutorialWarningPlayed(true);
                }
            }

            //Save Sentinel Shop tutorial as shown
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.SentinelShopTutorialShowed)
            {
                saveSystem.SavePassedTroughSentinelShopFirstTime(true);
            }

            //Save Demo as seen
            playerProgressionData.SetFirstTimePlayedDemo();

            //Store cached file
            saveSystem.StoreCachedFile();
        }

        /// <summary>
        /// Sends nothing when no agreement key is saved or the saved agreement is false.
        /// </summary>
        public void SendEndOfTheRunAnalytics(bool victory, int runScoreXP, int characterBeforeScoreLevel, int characterLevel, bool isStartingNewRun = false)
        {
            //Send Analytics
            if (saveSystem.HasAgreementSaveKey())
            {
                bool analyticsRegister = saveSystem.LoadAgreement();
                if (analyticsRegister)
                {
                    victoryDefeatAnalytics.RunEndedAnalytics(victory, runScoreXP, characterBeforeScoreLevel, characterLevel, isStartingNewRun);
                }
            }
        }

        /// <summary>
        /// Persists the unlock flags and the defeated-level markers for the current character. The
        /// shared-level sync runs last, after every branch.
        /// </summary>
        private void CheckAndSaveAnomalyLevelAndAstreaLevelUnlocked()
        {
            CharacterProgression currentCharacterProgression = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression;
            
            //Update unlocked level
            if (anomalyLevelUnlocked)
            {
                if(currentCharacterProgression.UnlockedAnomalyLevel == -1)
                {
                    // First anomaly unlock: unlocked becomes 1 and current becomes 0. Otherwise
                    // unlocked rises by one, unless the run was at MaxNonHiddenLevel.
                    currentCharacterProgression.UnlockedAnomalyLevel = 1;
                    currentCharacterProgression.CurrentAnomalyLevel = 0; //Set the current level to base level
                    saveSystem.SaveCurrentAnomalyLevelCurrentCharacter();
                }
                else
                {
                    //It's not max non Hidden level anymore
                    if(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel != anomalyLevel.MaxNonHiddenLevel)
                    {
                        currentCharacterProgression.UnlockedAnomalyLevel++;
                    }
                }
            }

            if (victory)
            {
                //For victory on Astrea HEART, we save on UnlockedAstreaLevel the level that achieves the achievement
                if (mapHandler.CurrentAreaIndex == 2)
                {
                    // Area index 2 takes the Heart branch here, which saves with true, unlike the
                    // regular victory branch below.
                    saveSystem.SaveCurrentCharacterAnomalyAndAstreaLevelDefeated(true);
                    
                    //Analytics: Send Character progression to Astrea Heart
                    victoryDefeatAnalytics.AstreaHeartProgressionAnalytics(characterBeforeScoreLevel);
                    
                    playerProgressionData.AstreaHeartReachedCurrentCharacter();

                    if (playerProgressionData.AllCharactersReachedAstreaHeart())
                    {
                        //Unlock both default progression difficulty levels to all other characters
                        if (currentCharacterProgression.UnlockedAstreaLevel == -1)
                        {
                            // When every character has now reached the Heart and this character
                            // has no Astrea level, all characters get current and unlocked Astrea
                            // level 1.
                            playerProgressionData.SetAndSaveAllCharactersCurrentAndUnlockedAstreaLevel(1);
                        }
                    }
                    
                    //Check difficulty level
                    CheckPlayerDefeatedMaxNonHiddenAnomalyLevel();
                    // A Heart victory checks only the anomaly markers. The Astrea markers are
                    // checked on regular victories below.
                    CheckPlayerDefeatedHiddenAnomalyLevel();
                }
                else //For regular map victory, because of anomaly, we save on UnlockedAnomalyLevel the next unlocked level
                {
                    saveSystem.SaveCurrentCharacterAnomalyAndAstreaLevelDefeated(false);
                    
                    //Unlock Astrea HEART difficulty level
                    if (astreaLevelUnlocked)
                    {
                        // Increments only below MaxNonHiddenLevel, the same limit
                        // CheckAnomalyAndAstreaLevelUnlocked used when setting the flag.
                        if(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel != astreaLevel.MaxNonHiddenLevel)
                        {
                            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression.UnlockedAstreaLevel++;
                        }
                    }
                    
                    //Check difficulty level
                    CheckPlayerDefeatedMaxNonHiddenAnomalyLevel();
                    CheckPlayerDefeatedHiddenAnomalyLevel();
                    
                    CheckPlayerDefeatedMaxNonHiddenAstreaLevel();
                    CheckPlayerDefeatedHiddenAstreaLevel();

                    //Only first time
                    if (!currentCharacterProgression.MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime)
                    {
                        //We want to unlock all characters progression for the Golden Skull relic when all characters haven the maximum anomaly and astrea level
                        if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel == anomalyLevel.MaxNonHiddenLevel &&
                            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel == astreaLevel.MaxNonHiddenLevel)
                        {
                            if (playerProgressionData.AllCharactersButCurrentDefeatedMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime())
                            {
                                // All characters' unlocked levels rise only if every other
                                // character has also beaten both max regular levels together.
                                playerProgressionData.IncreaseAndSaveAllCharactersUnlockedAnomalyLevelAndAstreaLevel();
                            }

                            // Set even when others have not finished, so this character counts
                            // toward their later checks.
                            currentCharacterProgression.MaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTime = true;
                            saveSystem.SaveCurrentCharacterMaxNonHiddenAnomalyAndAstreaDefeatedAtTheSameTimeSaveString();
                        }
                    }
                }
            }
            else
            {
                //Hit anomaly petry dish
                if (mapHandler.IsOnAstreasHeart)
                {
                    // A defeat on the Heart is still saved as a Heart result, and its anomaly
                    // level can still be marked defeated.
                    saveSystem.SaveCurrentCharacterAnomalyAndAstreaLevelDefeated(true);
                    
                    //Check difficulty level
                    CheckPlayerDefeatedMaxNonHiddenAnomalyLevel();
                    CheckPlayerDefeatedHiddenAnomalyLevel();
                }
            }

            //Share anomaly and astrea unlocked level between all characters
            saveSystem.ShareAnomalyAndAstreaLevelBetweenAllCharacters();
        }

        private void CheckPlayerDefeatedMaxNonHiddenAnomalyLevel()
        {
            CharacterProgression currentCharacterProgression = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression;
            // Each of the four Check methods sets and saves its marker once; later runs skip it
            // because the flag is already true.
            if (currentCharacterProgression.MaxNonHiddenAnomalyLevelDefeated == false)
            {
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel == anomalyLevel.MaxNonHiddenLevel)
                {
                    currentCharacterProgression.MaxNonHiddenAnomalyLevelDefeated = true;
                    saveSystem.SaveCurrentCharacterMaxNonHiddenAnomalyLevelDefeated();
                }
            }
        }

        private void CheckPlayerDefeatedHiddenAnomalyLevel()
        {
            CharacterProgression currentCharacterProgression = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression;
            if (currentCharacterProgression.AnomalyLevelHiddenDefeated == false)
            {
                // Length - 1 is the hidden top anomaly level.
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel == anomalyLevel.DifficultyLevelDatas.Length - 1)
                {
                    currentCharacterProgression.AnomalyLevelHiddenDefeated = true;
                    saveSystem.SaveCurrentCharacterAnomalyLevelHiddenDefeated();
                }
            }
        }

        private void CheckPlayerDefeatedMaxNonHiddenAstreaLevel()
        {
            CharacterProgression currentCharacterProgression = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression;
            if (currentCharacterProgression.MaxNonHiddenAstreaLevelDefeated == false)
            {
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel == astreaLevel.MaxNonHiddenLevel)
                {
                    currentCharacterProgression.MaxNonHiddenAstreaLevelDefeated = true;
                    saveSystem.SaveCurrentCharacterMaxNonHiddenAstreaLevelDefeated();
                }
            }
        }

        private void CheckPlayerDefeatedHiddenAstreaLevel()
        {
            CharacterProgression currentCharacterProgression = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression;
            if (currentCharacterProgression.AstreaLevelHiddenDefeated == false)
            {
                // Same rule for Astrea: only a run at the last Astrea level index sets the hidden
                // marker.
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel == astreaLevel.DifficultyLevelDatas.Length - 1)
                {
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression.AstreaLevelHiddenDefeated = true;
                    saveSystem.SaveCurrentCharacterAstreaLevelHiddenDefeated();
                }
            }
        }

        #endregion

        #region Public Methods
        public bool IsCellariusUnlockedDemo()
        {
            // Reads Cellarius's stored unlock flag directly, with no demo check.
            return cellarius.CharacterProgression.CharacterUnlocked;
        }

        /// <summary>
        /// Demo-only entry that does not call Initialize. It hides the score and gauge panels, then
        /// shows only the Cellarius unlock panel.
        /// </summary>
        public void DemoUnlockCellariusAnimation()
        {
            scoreXPPanel.gameObject.SetActive(false);
            characterXPGaugePanel.gameObject.SetActive(false);

            gameObject.SetActive(true);
            fadeCanvasGroup.Fade(true);

            unlockablesPanel.InitializeCharacterUnlockedOnly(cellarius);
        }
        #endregion
    }
}
