/*
 * Runs one battle from setup to cleanup. InitializeBattle resets per-battle state and refills dice
 * if asked, then defers the rest across later frames: the hand, run data and game-state objects,
 * then the enemy roster, and finally either the Astrea first-phase splitting animation or
 * GameStateManager. During play, SetCurrentActionInstance records the action being cast.
 * BeforeActionCasted and ActionCasted read that action to fire dice or rune hooks and to decide
 * whether it is disposed, and ActionCasted then clears it. A forced enemy package set before
 * PickCorruptedAnimalsToBattle replaces the node's package for exactly one pick.
 */
using DG.Tweening;
using GalreNia.Events;
using GalreNia.Variables;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;
using Astrea.BattleActions;
using Astrea.RunModifiers;

namespace Astrea
{
    public class BattleHandler : ReferenceSingleton<BattleHandler>
    {
        /// <summary>
        /// Fixed frame count that callers read through FramesToWaitToUpdateCorruption.
        /// </summary>
        private const int framesToWaitToUpdateCorruption = 6;
        [Header("Battle")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private BattleCorruptedAnimalsList battleCorruptedAnimalsList;
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes;

        [Header("Tags")]
        [SerializeField] private Tag refreshedTag;

        [Header("References")]
        [SerializeField] private GameObjectReference playerGameObjectReference;
        [SerializeField] private VoidEvent OnHideHeartIcon;

        [Header("Dice Bag")]
        [SerializeField] private PlayerDiceInventoryData diceBag;
        [SerializeField] private PlayerDiceInventoryData allDiceBag;
        [SerializeField] private PlayerDiceInventoryData discard;

        [Header("Events")]
        [SerializeField] private VoidEvent OnPopulateEnemies;
        [SerializeField] private DiceEvent OnSpecificDiceCasted;
        [SerializeField] private DiceEvent OnSpecificDiceCastedBeforeActionCasted;
        [SerializeField] private VoidEvent OnEnableTurnCounterText;
        [SerializeField] private VoidEvent OnEnableDrawPoolAndDiscardCounterText;
        [SerializeField] private VoidEvent OnEndOfBattleInitialize;
        [SerializeField] private StringEvent OnShowThenHideDialogueCustomizedPlayer;

        [Header("Cursed Sands")]
        [SerializeField] private DiceTier hexDiceTier;

        [Header("Achievement")]
        [SerializeField] private AchievementData virtuousWarriorAchievementData;
        [SerializeField] private AchievementData endlessTricksAchievementData;

        [Header("Astrea")]
        [SerializeField] private AstreaFirstPhaseSplittingHandler astreaFirstPhaseSplittingHandler;

        [Header("First Battle Override")]
        [SerializeField] private GameController gameController;
        [SerializeField] private PlayerProgressionData playerProgressionData;

        [Header("Choose Dice Action InstanceReference")]
        [SerializeField] private ActionInstanceReference currentChooseDiceActionInstanceReference;

        [Header("Runtime")]
        [SerializeField] private BattleCorruptedAnimals currentBattleCorruptedAnimals;

        public int FramesToWaitToUpdateCorruption => framesToWaitToUpdateCorruption;

        public CurrentCorruptedAnimals CurrentCorruptedAnimals { get => currentCorruptedAnimals; }
        public PlayerCurrentRunes PlayerCurrentRunes { get => playerCurrentRunes; }
        public Tag RefreshedTag { get => refreshedTag; }
        public GameObject PlayerGameObject { get => playerGameObjectReference.value; }
        public ActionInstanceReference CurrentChooseDiceActionInstanceReference { get => currentChooseDiceActionInstanceReference; }

        private PlayerCorruptionStats playerCorruptionStats;
        /// <summary>
        /// Adds a 0.5 second wait before the final hand-off in InitializeBattle. It is cleared on
        /// first use, so it affects a single battle start.
        /// </summary>
        private bool initializingBattleFromContinue;
        public void SetInitializingBattleFromContinue(bool value) => initializingBattleFromContinue = value;

        [HideInInspector] public bool CorruptedSoulActivated;

        public GameObject RandomPurifySecondTarget;

        private Dice justDiscardedDice;
        public Dice JustDiscardedDice => justDiscardedDice;
        public void SetJustDiscardedDice(Dice discardedDice) => justDiscardedDice = discardedDice;

        /// <summary>
        /// Returns the enemy's astrarium only when the source carries CorruptedAnimalSpriteControl.
        /// A null source, the player, a companion or any other object falls back to the player's
        /// PlayerEffects astrarium.
        /// </summary>
        public OrionAstrarium GetOrionAstrarium(GameObject source)
        {
            if (source != null && source.TryGetComponent<CorruptedAnimalSpriteControl>(out var corruptedAnimal))
            {
                return corruptedAnimal.OrionAstrarium;
            }
            return PlayerGameObject.GetComponent<PlayerEffects>().OrionAstrarium;
        }

        private PlayerEffects playerEffects;
        private PlayerSpriteControl playerSpriteControl;

        /// <summary>
        /// Caches player components used later by ActionCasted, BeforeActionCasted and
        /// EndOfBattleInitialize, so those calls need Start to have run and the player object to
        /// carry these components.
        /// </summary>
        private void Start()
        {
            playerCorruptionStats = PlayerGameObject.GetComponent<PlayerCorruptionStats>();
            playerEffects = PlayerGameObject.GetComponent<PlayerEffects>();
            playerSpriteControl = PlayerGameObject.GetComponent<PlayerSpriteControl>();
        }

        /// <summary>
        /// ambushBattle only reaches TurnManager. resetDiceBadAndDiscard controls the dice refill,
        /// and dontPickCorruptedAnimalsToBattle leaves the current roster in place. Only the first
        /// steps run within this call; the rest run in nested deferred callbacks.
        /// </summary>
        public void InitializeBattle(bool ambushBattle, bool resetDiceBadAndDiscard, bool dontPickCorruptedAnimalsToBattle = false)
        {
            // Per-battle state is cleared first so no value from the previous battle survives into
            // this one.
            justDiscardedDice = null;

            CorruptedSoulActivated = false;

            OnHideHeartIcon.Raise();
            OnEnableTurnCounterText.Raise();
            OnEnableDrawPoolAndDiscardCounterText.Raise();

            // Both BattleSetup entry points pass true here, so normal and ambush battles both
            // start with a refilled bag and a reset discard.
            if (resetDiceBadAndDiscard)
            {
                diceBag.SetInventoryItems(allDiceBag.InventoryItems);
                discard.OnResetToStartRunState(false);
            }

            // TurnManager is initialized synchronously, before any of the deferred steps below.
            TurnManager.Instance.InitializeBattle(ambushBattle);

            // Deferred through InvokeAlternatives with a count of 10. Inside, the hand, the run
            // data and the game-state objects are reset before the roster is picked, in that
            // order.
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 10, () =>
            {
                PlayerDiceHandHolder.Instance.InitializeBattle();
                AssetsReference.Instance.PlayerRunData.InitializeBattle();

                GameStateManager.Instance.InitializeBattleResetGameStateSOs();

                if (!dontPickCorruptedAnimalsToBattle)
                {
                    PickCorruptedAnimalsToBattle();
                }

                // A second deferral with a count of 3 follows. For a battle started from a
                // continue, a further 0.5 second timed delay is added before the game-state
                // manager starts.
                InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () =>
                {
                    if (initializingBattleFromContinue)
                    {
                        // The flag is cleared before the timed call is scheduled, so a later
                        // normal battle does not inherit the extra delay.
                        initializingBattleFromContinue = false;

                        InvokeAlternatives.Invoke(this, 0.5f, () =>
                        {
                            InitializeBattleGameStateManager();
                            return;
                        });
                        return;
                    }
                    InitializeBattleGameStateManager();
                    return;
                }, false);
            }, false);
        }


        /// <summary>
        /// On the Astrea first-phase boss fight, the splitting animation coroutine replaces
        /// GameStateManager.InitializeBattle and the method returns early; every other battle
        /// starts the game-state manager directly.
        /// </summary>
        private void InitializeBattleGameStateManager()
        {
            if (IsOnAstreaFirstPhaseBattle())
            {
                Debug.Log("IsOnAstreaFirstPhaseBattle()");
                StartCoroutine(astreaFirstPhaseSplittingHandler.AstreaSplittingAnimation());
                return;
            }
            GameStateManager.Instance.InitializeBattle();
        }

        /// <summary>
        /// True only when all three hold: the map is on Astrea's heart, the node is a boss battle,
        /// and the run has not flagged the first phase as defeated. For example, once that run flag
        /// is true the result is false and the normal start path runs.
        /// </summary>
        public bool IsOnAstreaFirstPhaseBattle()
        {
            Debug.Log("---****----mapHandler.IsOnAstreasHeart: " + mapHandler.IsOnAstreasHeart);
            Debug.Log("---****----mapHandler.BossBattle: " + mapHandler.BossBattle);
            Debug.Log("---****----AssetsReference.Instance.PlayerRunData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase: " + AssetsReference.Instance.PlayerRunData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase);
            Debug.Log("---****----IsOnAstreaFirstPhaseBattle: " + (mapHandler.IsOnAstreasHeart && mapHandler.BossBattle && !AssetsReference.Instance.PlayerRunData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase));
            return mapHandler.IsOnAstreasHeart && mapHandler.BossBattle && !AssetsReference.Instance.PlayerRunData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase;
        }

        /// <summary>
        /// The NaughtyAttributes Button exposes this method as an inspector button as well as a
        /// call from InitializeBattle.
        /// </summary>
        [NaughtyAttributes.Button]
        public void PickCorruptedAnimalsToBattle()
        {
            // Outside debug battles, the scripted overrides run first and may fill the roster and
            // set the forced flag. Otherwise the roster comes from the current map node's battle
            // package.
            if (!currentBattleCorruptedAnimals.DebugBattle)
            {
                CheckFirstTimePlayingWithMoonieEnemyOverride();
                // Runs after the Moonie check, so when both apply, this second
                // SetForcedCurrentBattleCorruptedAnimals call overwrites the first roster.
                CheckHiddenAnomalyLevelEnemyOverride();

                currentCorruptedAnimals.StoreAllCorruptedAnimals();

                // A roster forced by an override or by an earlier external call is kept instead of
                // the node package.
                if (!forcedCurrentBattleCorruptedAnimals)
                {
                    List<CorruptedAnimalData> possibleEnemies = battleCorruptedAnimalsList.GetEnemyPackage(mapHandler.CurrentNodeData.BattlePackage).CorruptedAnimals.DuplicateAsList();
                    currentBattleCorruptedAnimals.CorruptedAnimals = possibleEnemies.ToArray();
                }
            }
            else
            {
                // In a debug battle, the roster is reloaded from the attached package only when
                // Package is set; otherwise the array already stored on the asset is used as is.
                if (currentBattleCorruptedAnimals.Package)
                {
                    List<CorruptedAnimalData> possibleEnemies = currentBattleCorruptedAnimals.battleCorruptedAnimalsPackage.CorruptedAnimals.DuplicateAsList();
                    currentBattleCorruptedAnimals.CorruptedAnimals = possibleEnemies.ToArray();
                }
            }

            // Raised on both paths, after the roster is settled.
            OnPopulateEnemies.Raise();
            MenuManagerCanvasGroup.Instance.SetOnIsOnBattle(true);
            // The forced flag is consumed here even on the debug path, so a forced roster applies
            // to a single pick.
            forcedCurrentBattleCorruptedAnimals = false;
        }

        /// <summary>
        /// Scripted fights for a first Moonie run in area 0. Level index 0 uses the first package
        /// and 2 the second. Index 5 uses the third, or its hard variant on a BATTLEHARD node. Any
        /// other level leaves the name empty and no override happens.
        /// </summary>
        private void CheckFirstTimePlayingWithMoonieEnemyOverride()
        {
            if (IsFirstTimePlayingWithMoonie() && AssetsReference.Instance.PlayerRunData.CurrentCharacter == playerProgressionData.MoonieCharacter && mapHandler.CurrentAreaIndex == 0)
            {
                string overridePackageName = "";
                if (mapHandler.CurrentAreaLevelIndex == 0)
                {
                    overridePackageName = playerProgressionData.FirstBattleOverrideCorruptedAnimalPackageName;
                }
                else if (mapHandler.CurrentAreaLevelIndex == 2)
                {
                    overridePackageName = playerProgressionData.SecondBattleOverrideCorruptedAnimalPackageName;
                }
                else if (mapHandler.CurrentAreaLevelIndex == 5)
                {
                    if (mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLEHARD)
                    {
                        overridePackageName = playerProgressionData.ThirdBattleHardOverrideCorruptedAnimalPackageName;
                    }
                    else
                    {
                        overridePackageName = playerProgressionData.ThirdBattleOverrideCorruptedAnimalPackageName;
                    }
                }

                if (overridePackageName != string.Empty)
                {
                    SetForcedCurrentBattleCorruptedAnimals(battleCorruptedAnimalsList.GetEnemyPackage(overridePackageName));
                }
            }
        }
        /// <summary>
        /// The full game treats zero Moonie character XP as a first run, while the demo relies on a
        /// stored flag in the progression data.
        /// </summary>
        private bool IsFirstTimePlayingWithMoonie()
        {
            if (!gameController.IsDemo)
            {
                if (playerProgressionData.MoonieCharacter.CharacterProgression.CharacterXP == 0)
                {
                    return true;
                }
            }
            else
            {
                if (playerProgressionData.FirstTimePlayingWithMoonieDemo)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// On a boss node, when the run flag says the first boss is defeated and the second should
        /// start, the second boss's package is forced by its stored name.
        /// </summary>
        private void CheckHiddenAnomalyLevelEnemyOverride()
        {
            if (mapHandler.BossBattle)
            {
                if (AssetsReference.Instance.PlayerRunData.HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss)
                {
                    SetForcedCurrentBattleCorruptedAnimals(battleCorruptedAnimalsList.GetEnemyPackage(AssetsReference.Instance.PlayerRunData.HiddenAnomalyLevelSecondBossPackageName));
                }
            }
        }

        private bool forcedCurrentBattleCorruptedAnimals;
        /// <summary>
        /// Copies the package's animals into the runtime roster immediately and sets the flag that
        /// stops PickCorruptedAnimalsToBattle from replacing them with the node package.
        /// </summary>
        public void SetForcedCurrentBattleCorruptedAnimals(BattleCorruptedAnimals battleCorruptedAnimals)
        {
            currentBattleCorruptedAnimals.CorruptedAnimals = battleCorruptedAnimals.CorruptedAnimals.Duplicate();
            forcedCurrentBattleCorruptedAnimals = true;
        }

        /// <summary>
        /// Cleanup after a battle: player effects, stored enemies, companions, corruption stats,
        /// omens, magnetized dice, draw amount, the battle UI flag and run modifiers are each reset
        /// once, with the end-of-battle event raised midway.
        /// </summary>
        public void EndOfBattleInitialize()
        {
            playerEffects.EndOfBattleInitialize();

            currentCorruptedAnimals.StoreAllCorruptedAnimals();

            currentCompanions.EndOfBattleInitialize();

            playerCorruptionStats.EndOfBattleInitialize();

            StartBattleStartEndTurnOmensHandler.Instance.RestartOmensEndOfBattle();

            OnEndOfBattleInitialize.Raise();

            allDiceBag.ResetAllMagnetizedDice();

            PlayerDiceHandHolder.Instance.SetDefaultDrawDicesAmount();

            MenuManagerCanvasGroup.Instance.SetOnIsOnBattle(false);

            RunModifiersManager.instance.EndOfBattleInitialize();
        }

        /// <summary>
        /// Needs currentActionInstance to be set through SetCurrentActionInstance, since every
        /// branch dereferences it. The battle action's own hook runs first, then the dice pre-cast
        /// omens and event, then the Sands of Time preparation.
        /// </summary>
        public void BeforeActionCasted()
        {
            currentActionInstance.ActionFace.BattleAction.BeforeActionCasted();

            if (currentActionInstance is DiceInstance)
            {
                DiceInstance diceInstance = currentActionInstance as DiceInstance;

                MiscOmensHandler.Instance.ActivateOnDiceUsedOmensBeforeCast(diceInstance.Dice);
                OnSpecificDiceCastedBeforeActionCasted.Raise(diceInstance.Dice);
            }

            // The second action's no-dispose flag only counts when the face has a second action
            // enabled.
            bool disableAutoDisposeAsSecondAction = false;
            if (currentActionInstance.ActionFace.EnableSecondAction)
            {
                disableAutoDisposeAsSecondAction = currentActionInstance.ActionFace.SecondBattleAction.DisableAutoDisposeAsSecondAction;
            }

            // Sands of Time preparation applies only to dice whose actions leave disposal to
            // ActionCasted. Runes and self-disposing actions skip it.
            if (!currentActionInstance.ActionFace.BattleAction.DisableAutoDispose && !disableAutoDisposeAsSecondAction && currentActionInstance is DiceInstance) // Specifically called for dice that are not invokes!
            {
                DiceInstance actionInstance = currentActionInstance as DiceInstance;

                if (actionInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
                {
                    // Once-per-battle dice and hex-tier dice are excluded here, matching
                    // ActionCasted, which disposes the former directly and sends the latter
                    // through the cursed-sands check.
                    if (!currentActionInstance.ActionFace.BattleAction.OncePerBattle && actionInstance.Dice.DiceTier != hexDiceTier)
                    {
                        playerEffects.CheckSandsOfTime();
                    }
                }
                else
                {
                    // Companion dice are checked only when the extra chance equals 100 or the
                    // Hourglass Module omen is active. Otherwise the Sands of Time variables are
                    // reset instead.
                    if (playerEffects.SandsOfTimeExtraChance == 100)
                    {
                        playerEffects.CheckSandsOfTime();
                    }
                    else if(SothisOmensHandler.Instance.IsHourglassModuleOmenActive())
                    {
                        playerEffects.CheckSandsOfTime();
                    }
                    else
                    {
                        playerEffects.ResetVariablesBeforeCheckSandsOfTime();
                    }
                }
            }
        }
        /// <summary>
        /// Plays the owner's animation and fires the cast hooks unless the action cancels them. It
        /// then decides disposal and clears both the current action and the purging incense flag.
        /// Any non-player owner must carry CompanionAbility.
        /// </summary>
        public void ActionCasted()
        {
            if (currentActionInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                playerSpriteControl.PlayAttackOrSkillAnimation();
            }
            else
            {
                currentActionInstance.ActionOwner.GetComponent<CompanionAbility>().PlayActivationAnimation();
            }

            // When the first battle action, or an enabled second one, sets
            // CancelAutoOnDiceCastedOnRuneCasted, OnDiceCastedOrOnRuneCasted is not called from
            // here.
            bool invokedMomentOfTruthEvent = false;
            ActionFace actionFace = currentActionInstance.ActionFace;
            if (actionFace.BattleAction.CancelAutoOnDiceCastedOnRuneCasted)
            {
                invokedMomentOfTruthEvent = true;
            }
            else if (actionFace.EnableSecondAction)
            {
                if (actionFace.SecondBattleAction.CancelAutoOnDiceCastedOnRuneCasted)
                {
                    invokedMomentOfTruthEvent = true;
                }
            }

            if (!invokedMomentOfTruthEvent)
            {
                OnDiceCastedOrOnRuneCasted();
            }

            // When this ends true, the whole disposal block below is skipped. For example, a
            // player die whose action sets DisableAutoDispose stays undisposed here.
            bool disposeAction = false;

            if (currentActionInstance is DiceInstance)
            {
                bool disableAutoDisposeAsSecondAction = false;
                if (currentActionInstance.ActionFace.EnableSecondAction)
                {
                    disableAutoDisposeAsSecondAction = currentActionInstance.ActionFace.SecondBattleAction.DisableAutoDisposeAsSecondAction;
                }

                DiceInstance actionInstance = currentActionInstance as DiceInstance;
                if (currentActionInstance.ActionFace.BattleAction.DisableAutoDispose || disableAutoDisposeAsSecondAction)
                {
                    disposeAction = true;
                    // Corner case where there is only 1 sentinel, so the first action face is not a companion die!! Also, there are invokes that are not companion die, but that's done in CompanionAbility.cs
                    if (actionInstance.DiceOwnerEnum == DiceOwnerEnum.COMPANION)
                    {
                        // Companion dice whose first action is an InvokeAction, or whose enabled
                        // second action is a PurgeAction, are reset to false. They still go
                        // through the companion disposal path below.
                        if (currentActionInstance.ActionFace.BattleAction is InvokeAction)
                        {
                            disposeAction = false;
                        }
                        else if(currentActionInstance.ActionFace.EnableSecondAction)
                        {
                            if (currentActionInstance.ActionFace.SecondBattleAction is PurgeAction)
                            {
                                disposeAction = false;
                            }
                        }
                    }
                }
            }

            if (!disposeAction)
            {
                if (currentActionInstance is DiceInstance)
                {
                    DiceInstance actionInstance = currentActionInstance as DiceInstance;
                    if (actionInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
                    {
                        // For player dice: once-per-battle dice are disposed outright. Hex dice
                        // are disposed unless purging incense is active or an enemy's cursed sands
                        // check returns true. Other dice are disposed unless Sands of Time
                        // triggers for them.
                        if (!currentActionInstance.ActionFace.BattleAction.OncePerBattle)
                        {
                            if (actionInstance.Dice.DiceTier == hexDiceTier)
                            {
                                if (!purgingIncenseActivated)
                                {
                                    if (!currentCorruptedAnimals.IsAnyWithEnemyCursedSandsCheckCursedSands(actionInstance))
                                    {
                                        currentActionInstance.DisposeAction();
                                    }
                                }
                            }
                            else
                            {
                                if (!playerEffects.IsSandsOfTimeTriggeredTriggerIt(actionInstance))
                                {
                                    currentActionInstance.DisposeAction();
                                }
                            }
                        }
                        else
                        {
                            currentActionInstance.DisposeAction();
                        }
                    }
                    else
                    {
                        // Companion dice are disposed unless a pending ignore-next-dispose is
                        // consumed or Sands of Time triggers. Non-dice actions such as runes are
                        // disposed unconditionally.
                        if (!actionInstance.ConsumeIgnoreNextDisposeAction())
                        {
                            if (!playerEffects.IsSandsOfTimeTriggeredTriggerIt(actionInstance))
                            {
                                currentActionInstance.DisposeAction();
                            }
                        }
                    }
                }
                else
                {
                    currentActionInstance.DisposeAction();
                }
            }

            // Cleared after every cast, so purging incense protects only the cast that follows its
            // activation.
            currentActionInstance = null;
            purgingIncenseActivated = false;
        }

        /// <summary>
        /// Sets the flag that ActionCasted reads for the next hex die and then clears.
        /// </summary>
        public void PurgingIncenseActivated()
        {
            purgingIncenseActivated = true;
        }
        private bool purgingIncenseActivated;

        /// <summary>
        /// Reads lateCurrentActionInstance, which still holds the last cast after ActionCasted
        /// clears the current one, so actions that cancelled the automatic call can raise it later.
        /// Anything that is not a DiceInstance takes the rune branch.
        /// </summary>
        public void OnDiceCastedOrOnRuneCasted()
        {
            if (lateCurrentActionInstance is DiceInstance) // DIE
            {
                DiceInstance diceInstance = lateCurrentActionInstance as DiceInstance;

                OnSpecificDiceCasted.Raise(diceInstance.Dice);
                MiscOmensHandler.Instance.ActivateOnDiceUsedOmens(diceInstance.Dice);
                RunModifiersManager.Instance.ActivateOnDicePlayedRunModifiers(diceInstance.Dice);

                // The count only grows while the achievement is locked. For example, with a
                // threshold of 100, the cast that moves 99 to 100 unlocks it, and later dice leave
                // DiceUsedAmount unchanged.
                if (!endlessTricksAchievementData.IsUnlocked())
                {
                    AssetsReference.Instance.PlayerRunData.DiceUsedAmount++;
                    if (AssetsReference.Instance.PlayerRunData.DiceUsedAmount >= endlessTricksAchievementData.AchievementVariableAmount)
                    {
                        endlessTricksAchievementData.Unlock(true);
                    }
                }
            }
            else // RUNE
            {
                RuneInstance runeInstance = lateCurrentActionInstance as RuneInstance;

                // Every active enemy, then the player, then each active companion receives
                // OnRuneCasted in that order, and each must carry UnitEffects.
                List<GameObject> corruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals;
                for (int i = 0; i < corruptedAnimals.Count; i++)
                {
                    corruptedAnimals[i].GetComponent<UnitEffects>().OnRuneCasted(runeInstance);
                }

                PlayerGameObject.GetComponent<UnitEffects>().OnRuneCasted(runeInstance);

                List<GameObject> activeCompanions = AssetsReference.Instance.CurrentCompanions.ActiveCompanions;
                for (int i = 0; i < activeCompanions.Count; i++)
                {
                    activeCompanions[i].GetComponent<UnitEffects>().OnRuneCasted(runeInstance);
                }

                MiscOmensHandler.Instance.ActivateVirtueOmens();
                RunModifiersManager.Instance.ActivateOnVirtuePlayedRunModifier();

                // While locked, both the run count and the achievement count rise together.
                // Unlocking happens when the achievement count reaches the threshold.
                if (!virtuousWarriorAchievementData.IsUnlocked())
                {
                    AssetsReference.Instance.PlayerRunData.VirtuesUsedAmount++;
                    AssetsReference.Instance.PlayerRunData.VirtuesUsedAmountAchievement++;
                    if (AssetsReference.Instance.PlayerRunData.VirtuesUsedAmountAchievement >= virtuousWarriorAchievementData.AchievementVariableAmount)
                    {
                        virtuousWarriorAchievementData.Unlock(true);
                    }
                }
                else
                {
                    // This increment runs after the achievement is unlocked, so each virtue still
                    // adds 1 to VirtuesUsedAmount.
                    AssetsReference.Instance.PlayerRunData.VirtuesUsedAmount++;
                }
            }
        }

        #region Action Instance Methods

        /// <summary>
        /// currentActionInstance is cleared after each cast. lateCurrentActionInstance keeps the
        /// last non-null value for hooks that run afterwards.
        /// </summary>
        [SerializeField] private ActionInstance currentActionInstance;
        [SerializeField] private ActionInstance lateCurrentActionInstance;

        public ActionInstance CurrentActionInstance
        {
            get
            {
                return currentActionInstance;
            }
        }
        public ActionInstance LateCurrentActionInstance { get => lateCurrentActionInstance; }

        [SerializeField] private ActionInstance actionDescriptionActionInstance;
        public ActionInstance ActionDescriptionActionInstance { get => actionDescriptionActionInstance; }
        public void SetActionDescriptionActionInstance(ActionInstance actionDescriptionActionInstance) => this.actionDescriptionActionInstance = actionDescriptionActionInstance;

        /// <summary>
        /// Passing null clears only the current instance, and the late copy keeps the previous
        /// action.
        /// </summary>
        public void SetCurrentActionInstance(ActionInstance currentActionInstance)
        {
            this.currentActionInstance = currentActionInstance;

            if (currentActionInstance != null)
            {
                lateCurrentActionInstance = currentActionInstance;
            }
        }

        /// <summary>
        /// Needs a current action instance, since its owner is read without a null check.
        /// </summary>
        public bool IsSourcePlayerOrCompanionsCurrentActionInstance()
        {
            return currentActionInstance.ActionOwner == PlayerGameObject || currentCompanions.ActiveCompanions.Contains(currentActionInstance.ActionOwner);
        }

        public bool IsSourcePlayer(GameObject source)
        {
            return source == PlayerGameObject;
        }

        public bool IsSourcePlayerOrCompanions(GameObject source)
        {
            return IsSourcePlayer(source) || currentCompanions.ActiveCompanions.Contains(source);
        }
        public bool IsSourceCompanions(GameObject source)
        {
            return currentCompanions.ActiveCompanions.Contains(source);
        }

        public bool IsSourceEnemy(GameObject source)
        {
            return currentCorruptedAnimals.activeCorruptedAnimals.Contains(source);
        }
        public bool IsTargetEnemy(GameObject target)
        {
            return currentCorruptedAnimals.activeCorruptedAnimals.Contains(target);
        }
        public bool IsTargetSentinel(GameObject target)
        {
            return currentCompanions.ActiveCompanions.Contains(target);
        }
        public bool IsTargetPlayer(GameObject target)
        {
            return target == PlayerGameObject;
        }
        #endregion

        /// <summary>
        /// Shows warnings when ending a turn with playable actions left. The virtue warning needs
        /// Moonie with zero XP in area 0 and a playable non-must-use rune. The sentinel warning
        /// needs it not disabled for the run, at least one companion, and a playable companion
        /// action.
        /// </summary>
        public void OnMouseOverEndTurn()
        {
            bool showTutorial = false;
            bool showSentinelTutorial = false;
            if (AssetsReference.Instance.PlayerRunData.CurrentCharacter == playerProgressionData.MoonieCharacter)
            {
                if(playerProgressionData.MoonieCharacter.CharacterProgression.CharacterXP == 0)
                {
                    if (mapHandler.CurrentAreaIndex == 0)
                    {
                        if(playerCurrentRunes.IsAnyPlayableNonMustUseActions())
                        {
                            showTutorial = true;
                        }
                    }
                }
            }

            if(!AssetsReference.Instance.PlayerRunData.DisableSentinelDiceTutorialRunWarning)
            {
                if(currentCompanions.RuntimeCompanions.Count > 0 && currentCompanions.IsAnyPlayableNonMustUseActions())
                {
                    showSentinelTutorial = true;
                }
            }

            string message = "";

            // When both apply, the two localized messages are joined by a newline with the
            // sentinel warning first.
            if(showTutorial && showSentinelTutorial)
            {
                message = LocalizationManager.Instance.GetLocalizedString("SentinelsDieNotUsedWarning")
                    + "\n" + LocalizationManager.Instance.GetLocalizedString("VirtuesNotUsedWarning");
            }
            else if(showTutorial)
            {
                message = LocalizationManager.Instance.GetLocalizedString("VirtuesNotUsedWarning");
            }
            else if(showSentinelTutorial)
            {
                message = LocalizationManager.Instance.GetLocalizedString("SentinelsDieNotUsedWarning");
            }

            // Nothing is raised when neither warning applies.
            if (message != "")
            {
                OnShowThenHideDialogueCustomizedPlayer.Raise(message);
            }
        }

        /// <summary>
        /// Each warning shows at most once per run, because its run flag is set when it is raised.
        /// The about-to-fill warning fires at 6 or 7 dice in hand, and the full warning fires when
        /// the hand count equals HandLimit. Both can fire in the same call when HandLimit is 6 or
        /// 7.
        /// </summary>
        public void OnStartChooseActionState()
        {
            // Warn player to do not fill its hand!!!
            if (!AssetsReference.Instance.PlayerRunData.HandLimitWarningShowedInThisRun)
            {
                if (PlayerDiceHandHolder.Instance.GetDiceInHandAmount() == 6 || PlayerDiceHandHolder.Instance.GetDiceInHandAmount() == 7)
                {
                    AssetsReference.Instance.PlayerRunData.HandLimitWarningShowedInThisRun = true;

                    OnShowThenHideDialogueCustomizedPlayer.Raise(LocalizationManager.Instance.GetLocalizedString("MyHandIsAboutToGetFull"));
                }
            }
            if (!AssetsReference.Instance.PlayerRunData.HandFullWarningShowedInThisRun)
            {
                if (PlayerDiceHandHolder.Instance.GetDiceInHandAmount() == PlayerDiceHandPositioningAnimationManager.Instance.HandLimit)
                {
                    AssetsReference.Instance.PlayerRunData.HandFullWarningShowedInThisRun = true;

                    OnShowThenHideDialogueCustomizedPlayer.Raise(LocalizationManager.Instance.GetLocalizedString("MyHandIsFull"));
                }
            }

        }

    }
}
