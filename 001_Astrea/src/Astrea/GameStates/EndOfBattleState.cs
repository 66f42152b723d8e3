/*
 * Ends a battle, hands out its rewards one at a time and then returns to the map, to the events
 * panel or to the final victory screen. On the first entry after a map battle or event battle,
 * OnStartState records analytics, XP and achievements, then picks one path: the final victory
 * coroutine, a victory panel with no reward, or the normal victory panel coroutine. Each later
 * entry, and each press of the collect-all button, goes to NextReward, which takes one reward from
 * mapHandler.CurrentReward per call. When no reward remains, GoToMapCoroutine saves the run and
 * switches to the map state. The fields init and currentReward, plus public flags that outside
 * code sets, carry state between these calls, and OnReset clears all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Astrea.RunModifiers;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using Unity.Services.Analytics;
using UnityEngine;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "EndOfBattleState", menuName = "Data/Battle/Game States/End Of Battle State")]
    public class EndOfBattleState : GameState
    {
        [Header("Map Handler")]
        [SerializeField] private MapHandler mapHandler;

        [Header("Events")]
        [SerializeField] private VoidEvent OnPlayerVictory;
        [SerializeField] private VoidEvent OnStoreAllCorruptedAnimalsPurified;
        [SerializeField] private VoidEvent OnEnteredMap;
        [SerializeField] private VoidEvent OnChangeToAstreaFirstPhaseScenario;
        [SerializeField] private BoolEvent OnFadeVictoryPanel;
        [SerializeField] private VoidEvent OnAfterRewardFadeInCanvasAndUpdateEventsPanel;

        [Header("Between Battle")]
        [SerializeField] private bool removeStatusDiceBetweenBattle;
        /// <summary>
        /// When set, ResetPlayerDiceBag waits for the reshuffle handler to finish before it does
        /// its final optional step.
        /// </summary>
        [SerializeField] private bool moveAllDiceOnDiscardToBag;

        [SerializeField] private PlayerDiceInventoryData diceBag;
        [SerializeField] private PlayerDiceInventoryData discard;
        /// <summary>
        /// ResetPlayerDiceBag moves these dice back into diceBag and then empties this inventory.
        /// </summary>
        [SerializeField] private PlayerDiceInventoryData oncePerBattleDice;

        [SerializeField] private SaveSystem saveSystem;

        [SerializeField] private ReshuffleDiscardedDicesHandler reshuffleDiscardedDicesHandler;

        [SerializeField] private PlayerScoreXPData playerScoreXPData;

        [Header("Player Victory Panel")]
        [SerializeField] private GameObject finalVictoryPanelPrefab;
        [SerializeField] private GameObject finalVictoryDemoPanelPrefab;
        /// <summary>
        /// The victory panel is taken from the pool by this prefab's name, so the pool key must
        /// match that name.
        /// </summary>
        [SerializeField] private GameObject battleVictoryPrefab;

        [Header("Current Companions")]
        [SerializeField] private CurrentCompanions currentCompanions;

        [Header("Achievements")]
        [SerializeField] private AchievementData purificationPioneerAchievementData;

        [Header("Difficulty Level")]
        [SerializeField] private DifficultyLevel astreaLevel;

        [Header("Demo")]
        [SerializeField] private GameController gameController;

        /// <summary>
        /// Set only on the normal victory path. While it is true, re-entering the state goes to
        /// NextReward instead of repeating the victory setup. GoToMapCoroutine and OnReset clear
        /// it.
        /// </summary>
        [NonSerialized] private bool init;
        [NonSerialized] private BattleVictoryPanel battleVictoryPanel;
        /// <summary>
        /// Makes GoToMapCoroutine wait three frames instead of 0.5 seconds. It is cleared at the
        /// end of that coroutine, so it affects only one transition.
        /// </summary>
        [NonSerialized] public bool GoToMapCoroutineWithoutDelays;
        /// <summary>
        /// Makes GoToMapCoroutine raise the events-panel event and stop before it saves the run or
        /// changes state.
        /// </summary>
        [NonSerialized] public bool GoBackToEventsPanelInsteadOfMap;
        /// <summary>
        /// Makes a battle count as a victory even when the map has no battle set up. It shortens
        /// the panel delay to 0.4 seconds and skips the victory panel.
        /// </summary>
        [NonSerialized] [ShowNonSerializedField] public bool EventBattleVictory;

        [NonSerialized] private Reward currentReward;
        public Reward CurrentReward => currentReward;

        /// <summary>
        /// Returns every non-serialized field to its default, so the next battle end runs the full
        /// victory setup again.
        /// </summary>
        public void OnReset()
        {
            init = false;
            currentReward = null;
            GoToMapCoroutineWithoutDelays = false;
            GoBackToEventsPanelInsteadOfMap = false;
            EventBattleVictory = false;
        }

        public override void OnStartState()
        {
            base.OnStartState();

            // Undoes the battle-speed time scale that EndPlayerTurnState sets at the start of the
            // turn's end.
            ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();

            bool battleVictory = mapHandler.IsBattleSetup || EventBattleVictory;
            // The setup below runs only once per battle. Example: with init already true, or with
            // no battle setup and no event victory, control drops straight to NextReward.
            if (!init && battleVictory)
            {
                // NextReward sets this lock again before it takes each reward.
                ReferenceSingleton<GameStateManager>.Instance.EndOfBattleStateQueueLock = true;

                ReferenceSingleton<AnalyticsManager>.Instance.BattleEndedAnalytics(true);

                // Demo builds use area 0. Otherwise the value is 3 when Astrea's Heart is enabled
                // for the run and 2 when it is not. Example: with the value 2, winning the boss in
                // area 2 shows the victory panel with noReward set; with 3, that same win takes
                // the normal reward path instead.
                int finalBossAreaIndex;
                if (gameController.IsDemo) // Demo
                {
                    finalBossAreaIndex = 0;
                }
                else
                {
                    finalBossAreaIndex = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreasHeartEnabled
                                             ? 3 // 4th Area + Final Boss after Eclipse Of Corruption Purified (Astrea's Heart)
                                             : 2; // 3rd Area (Astrea's Heart)

                    // The analytics method checks for itself that this is the area 2 boss battle.
                    AstreaHeartReachedTimeAnalytics();
                }

                if (!gameController.IsDemo)
                {
                    CalculateScoresXP();
                }

                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement
                    .OnStartEndOfBattleState();

                // Winning the first level of the first area unlocks this achievement.
                if (mapHandler.CurrentAreaIndex == 0 && mapHandler.CurrentAreaLevelIndex == 0)
                {
                    purificationPioneerAchievementData.Unlock(true);
                }

                if (mapHandler.CurrentAreaIndex == finalBossAreaIndex && mapHandler.BossBattle)
                {
                    // init stays false on this path and on the final victory path below.
                    if (finalBossAreaIndex == 2)
                    {
                        ReferenceSingleton<CoroutineHandler>.Instance.Run(
                            ResetEndOfBattleAndSpawnBattleVictoryPanel(true)
                        );
                        // Analytics ==========================
                        ReferenceSingleton<AnalyticsManager>.Instance.StarShardsPerAreaAnalytics(true);
                        // Analytics ==========================
                        return;
                    }
                    else
                    {
                        RunPlayerFinalVictoryCoroutine(false);
                        return;
                    }
                }
                else
                {
                    // init is set before the coroutine starts, so any re-entry while the panel is
                    // open goes to NextReward.
                    init = true;
                    ReferenceSingleton<CoroutineHandler>.Instance.Run(
                        ResetEndOfBattleAndSpawnBattleVictoryPanel(false)
                    );
                    return;
                }
            }

            NextReward();
        }

        /// <summary>
        /// Sends the time taken to reach the boss only when an agreement key is saved, the loaded
        /// agreement is true, and the battle is the area 2 boss. It flushes the analytics at once.
        /// </summary>
        private void AstreaHeartReachedTimeAnalytics()
        {
            if (!saveSystem.HasAgreementSaveKey())
            {
                return;
            }

            if (saveSystem.LoadAgreement())
            {
                if (mapHandler.CurrentAreaIndex == 2 && mapHandler.BossBattle)
                {
                    // Analytics ===================================
                    int anomalyLevel = ReferenceSingleton<AssetsReference>
                        .Instance.PlayerRunData.CurrentRunAnomalyLevel;

                    // An anomaly level of -1 is reported as 0.
                    if (anomalyLevel == -1)
                    {
                        anomalyLevel = 0;
                    }

                    Dictionary<string, object> astreaHeartReachedTimeParams =
                        new Dictionary<string, object>
                        {
                            {
                                "AstreaHeartReachedTime",
                                ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.RunTotalTime
                            },
                            {
                                "Character",
                                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter
                                    .CharacterName
                            },
                            { "Anomaly", anomalyLevel }
                        };
                    ReferenceSingleton<AnalyticsManager>.Instance.RecordEventConvertingOldSDK(
                        "AstreaHeartReached", astreaHeartReachedTimeParams
                    );
                    AnalyticsService.Instance.Flush();
                    Debug.Log("===== Astrea Heart Reached Time Analytics Flushed =====");
                    // Analytics ==================================
                }
            }
        }

        /// <summary>
        /// Adds the non-Astrea battle XP once per call. This happens for the battle node types, and
        /// for an event node only when the TurnManager reports an ambush battle. On Astrea's Heart,
        /// only corrupted oracle battles give XP.
        /// </summary>
        public void CalculateScoresXP()
        {
            // There can be non boss battles on Astrea's heart if player wandered around while corrupted oracle is present.
            if (mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLENORMAL ||
                mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLEHARD ||
                mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLEBOSS ||
                mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLECORRUPTEDORACLE ||
                (mapHandler.CurrentNodeData.NodeEnum == NodeEnum.EVENT && ReferenceSingleton<TurnManager>.Instance.AmbushBattle)
               )
            {
                if (mapHandler.IsOnAstreasHeart)
                {
                    // Fights with Corrupted Oracle (except Astrea) so this can give xp during corrupted oracle fights on Astrea'sHeart
                    if (mapHandler.CorruptedOracleBattle)
                    {
                        playerScoreXPData.NonAstreaBattleWonAddScoreXPItemData();
                    }
                }
                else
                {
                    playerScoreXPData.NonAstreaBattleWonAddScoreXPItemData();
                }
            }
        }

        /// <summary>
        /// With noReward set, this skips the battle and turn end-of-battle setup and only stores
        /// the companions' dice.
        /// </summary>
        private IEnumerator ResetEndOfBattleAndSpawnBattleVictoryPanel(bool noReward)
        {
            if (!noReward)
            {
                ReferenceSingleton<BattleHandler>.Instance.EndOfBattleInitialize();
                ReferenceSingleton<TurnManager>.Instance.EndOfBattleInitialize();
            }
            else
            {
                currentCompanions.StoreCompanionsDice();
            }

            // Waiting For Spawn Battle Victory Panel
            if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                // This wait is skipped entirely when the rewards animation is disabled.
                yield return EventBattleVictory
                    ? new WaitForSeconds(0.4f)
                    : new WaitForSeconds(0.8f);
            }

            // An event victory clears its flag and moves straight to the rewards without showing a
            // panel.
            if (EventBattleVictory)
            {
                EventBattleVictory = false;
                NextReward();
            }
            else if (!mapHandler.CorruptedOracleBattle)
            {
                // The panel is stored in battleVictoryPanel because
                // AllRewardsCollectedGoToMapOrToAstreasGate uses it later to open Astrea's gate.
                GameObject battleVictoryObject =
                    ReferenceSingleton<PoolHandler>.Instance.GetObject(battleVictoryPrefab.name);
                battleVictoryPanel = battleVictoryObject.GetComponent<BattleVictoryPanel>();

                battleVictoryPanel.Initialize(noReward);

                OnPlayerVictory.Raise();
            }
            else
            {
                // A corrupted oracle battle shows no victory panel and goes directly to the
                // rewards.
                NextReward();
            }
        }

        /// <summary>
        /// First puts the once-per-battle dice back into the bag, so that the after-battle removal
        /// below filters them as well. Then it removes status dice and reshuffles if those options
        /// are set. Last, it can replace the bag's items with the dice pool's items.
        /// </summary>
        public IEnumerator ResetPlayerDiceBag(bool makeDiceBagMatchDicePoolAfterMovingDice = false)
        {
            diceBag.InventoryItems.AddRange(oncePerBattleDice.InventoryItems);
            oncePerBattleDice.InventoryItems.Clear();

            diceBag.RemoveAfterBattleDice();
            discard.RemoveAfterBattleDice();

            if (removeStatusDiceBetweenBattle)
            {
                diceBag.RemoveAllStatusDice();
                discard.RemoveAllStatusDice();
            }

            if (moveAllDiceOnDiscardToBag)
            {
                yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(
                    reshuffleDiscardedDicesHandler.ReshuffleDices()
                );
            }

            if (makeDiceBagMatchDicePoolAfterMovingDice)
            {
                // This runs last, so the bag ends up set from the pool no matter what the earlier
                // steps moved.
                diceBag.SetInventoryItems(ReferenceSingleton<AssetsReference>.Instance.DicePool.InventoryItems);
            }
        }

        public void CollectAllRewardsButtonPressed()
        {
            // Raising false fades the victory panel before the next reward is taken.
            OnFadeVictoryPanel.Raise(false);
            NextReward();
        }

        /// <summary>
        /// Each call takes at most one reward. Example with 3 rewards: the first call moves the
        /// counter from 0 to 1 and returns, the second moves it to 2 and returns. The third moves
        /// it to 3, which is not below 3, so control reaches the end of the method without leaving.
        /// The move to the map or the gate happens on a later call, once IsAnyRewardLeft reports
        /// that none remain.
        /// </summary>
        public void NextReward()
        {
            Debug.Log("-----------NEXT REWARD------------");

            if (mapHandler.CurrentReward != null)
            {
                if (mapHandler.CurrentReward.IsAnyRewardLeft())
                {
                    // Collect Rewards in queue mode
                    if (
                        mapHandler.IsOnAstreasHeart &&
                        astreaLevel.IsDontRecoverHeartsDifficultyLevelActive() &&
                        mapHandler.CurrentAreaLevelIndex > 0
                       )
                    {
                        ReferenceSingleton<CoroutineHandler>.Instance.Run(GoToMapCoroutine());
                        return;
                    }

                    ReferenceSingleton<GameStateManager>.Instance.EndOfBattleStateQueueLock = true;

                    // The current reward is read before GetReward and the counter increase, so it
                    // is the reward at the counter's old value.
                    currentReward = mapHandler.CurrentReward.GetCurrentReward();
                    Debug.Log("-----------CURRENT REWARD: " + currentReward);
                    mapHandler.CurrentReward.GetReward();
                    mapHandler.CurrentReward.IncreaseRewardsCounter();
                    Debug.Log("-----------CURRENT REWARD COUNTER: " + mapHandler.CurrentReward.RewardsCounter);

                    if (mapHandler.CurrentReward.RewardsCounter < mapHandler.CurrentReward.Rewards.Length)
                    {
                        Debug.Log("-----------NEXT REWARD: " + mapHandler.CurrentReward.GetCurrentReward());
                        return;
                    }
                }
                else
                {
                    AllRewardsCollectedGoToMapOrToAstreasGate();
                }
            }
            else
            {
                AllRewardsCollectedGoToMapOrToAstreasGate();
            }
        }

        private void AllRewardsCollectedGoToMapOrToAstreasGate()
        {
            // END TURN BUTTON AFTER Astrea's Heart BATTLE, MUST CALL ASTREA'S GATE STATE
            if (mapHandler.CurrentAreaIndex == 2 && mapHandler.BossBattle)
            {
                battleVictoryPanel.GoToAstreasGate(false);
            }
            else
            {
                ReferenceSingleton<CoroutineHandler>.Instance.Run(GoToMapCoroutine());
            }
        }

        /// <summary>
        /// destroyAstreasGateAction is called only when enterAstreasHeart is true, so any caller
        /// that passes true must give a non-null action. EnterAstreasHeart is such a caller.
        /// </summary>
        private IEnumerator GoToMapCoroutine(bool enterAstreasHeart = false, System.Action destroyAstreasGateAction = null)
        {
            // Check If It Should Go Back To Events Panel
            if (GoBackToEventsPanelInsteadOfMap)
            {
                OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise();
                ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.GoBackToEventsPanelInsteadOfMap = false;
                yield break;
            }

            // A normal return waits 0.5 seconds. Entering the Heart, the no-delays flag, or
            // disabled reward animations each cut the wait to three frames.
            if (!enterAstreasHeart && !GoToMapCoroutineWithoutDelays &&
                !ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return InvokeAlternatives.WaitForFrames(3);
            }

            // Cleared here so that the next battle end runs the full victory setup.
            init = false;

            // In area 0 the counter steps from 0 to 2 and then from 2 to 4, and it is saved after
            // each step. Any other value is left alone, so two returns from battle in the first
            // area complete the sequence.
            if (mapHandler.CurrentAreaIndex == 0)
            {
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter
                        .CharacterProgression.FirstChestPicksCounter == 0)
                {
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter
                        .CharacterProgression.FirstChestPicksCounter =
                        2; // Second First Area Chest Pick Will Have Different Rolls Adjustment

                    saveSystem.SaveCurrentCharacterFirstChestPicksCounter();
                }
                else if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter
                             .CharacterProgression.FirstChestPicksCounter == 2)
                {
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter
                        .CharacterProgression.FirstChestPicksCounter =
                        4; // Done With First Chest Picks

                    saveSystem.SaveCurrentCharacterFirstChestPicksCounter();
                }
            }

            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData
                    .HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss)
            {
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData
                    .HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss = false;
                saveSystem.SaveHiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss(false);
            }

            saveSystem.SaveDiceInventoryCompanionOmenPlayerRun();

            // The dice, companions, omens and run are saved, and the on-battle save flag is
            // cleared, before the state switches to the map.
            saveSystem.SaveOnBattle(false);

            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance
                .MapState);

            if (mapHandler.IsPlayerAtTheBeginningOfTheFirstChapterMap())
            {
                DraftDiceRunModifier draftDiceRunModifier = ReferenceSingleton<RunModifiersManager>.Instance
                    .DraftDiceRunModifier;
                if (draftDiceRunModifier != null)
                {
                    draftDiceRunModifier.EndedDraftingDice();
                }
            }

            // The map-entry events are raised 0.25 seconds after the switch to the map state.
            yield return new WaitForSeconds(0.25f);

            OnStoreAllCorruptedAnimalsPurified.Raise();
            OnEnteredMap.Raise();

            if (enterAstreasHeart)
            {
                destroyAstreasGateAction();
            }

            // Example: with 10 map levels, reaching level index 8 of the Heart raises the
            // first-phase scenario event.
            if (!enterAstreasHeart && mapHandler.IsOnAstreasHeart &&
                mapHandler.CurrentAreaLevelIndex == mapHandler.Map.MapLevels.Count - 2)
            {
                OnChangeToAstreaFirstPhaseScenario.Raise();
            }

            GoToMapCoroutineWithoutDelays = false;
        }

        public void EnterAstreasHeart(System.Action destroyAstreasGateAction)
        {
            ReferenceSingleton<CoroutineHandler>.Instance.Run(
                GoToMapCoroutine(true, destroyAstreasGateAction)
            );
        }

        public void RunPlayerFinalVictoryCoroutine(bool astreasGate)
        {
            ReferenceSingleton<CoroutineHandler>.Instance.Run(PlayerFinalVictoryCoroutine(astreasGate));
        }

        /// <summary>
        /// The demo waits 1.5 seconds and creates its own panel. The full game stores the
        /// companions' dice first. Both panels are created with Instantiate rather than taken from
        /// the pool.
        /// </summary>
        private IEnumerator PlayerFinalVictoryCoroutine(bool astreasGate)
        {
            if (gameController.IsDemo)
            {
                yield return new WaitForSeconds(1.5f);
            }

            if (gameController.IsDemo)
            {
                Instantiate(finalVictoryDemoPanelPrefab);
            }
            else
            {
                currentCompanions.StoreCompanionsDice();
                Instantiate(finalVictoryPanelPrefab).GetComponent<PlayerLoseVictoryPanel>().Initialize(true);
            }

            // When this comes from Astrea's gate, the victory event is not raised here.
            if (!astreasGate)
            {
                OnPlayerVictory.Raise();
            }
        }
    }
}
