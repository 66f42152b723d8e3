/*
 * Runs the end of the player's turn as a queue of coroutines. On the first entry, EndPlayerTurn
 * fills endTurnActivations and passes the first one to the actions queue state. On each later
 * entry while init is true, the next coroutine is taken from the front of the list. When the list
 * is empty, BeforeEnemiesTurnCoroutine chooses between the next turn, the Astrea phase change, the
 * hidden anomaly boss change and the end of the battle. Outside code sets flags through
 * OnCorruptionSourcePurged, AstreaFirstPhaseDefeated and SetCalmTriggered, and OnReset clears
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using Astrea.RunModifiers;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "EndPlayerTurnState", menuName = "Data/Battle/Game States/End Player Turn State")]
    public class EndPlayerTurnState : GameState
    {
        /// <summary>
        /// Taken from the front with PopFirst, so an entry inserted at index 0 while a coroutine
        /// runs will run next.
        /// </summary>
        [NonSerialized] readonly private List<IEnumerator> endTurnActivations =
            new List<IEnumerator>();

        /// <summary>
        /// OnCorruptionSourcePurged sets this to false, which stops any further turns. Only OnReset
        /// sets it back to true.
        /// </summary>
        [NonSerialized]
        private bool nextTurn = true;

        [Header("Assets")]
        [SerializeField] private GameObjectReference playerGameObjectReference;
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private VoidEvent OnPlayerBattleVictory;
        [SerializeField] private AstreaFirstPhaseToSecondPhaseHandler astreaFirstPhaseToSecondPhaseHandler;

        [Header("Events")]
        [SerializeField] private ListDiceInstanceEvent OnDiscardUsedDicesWithoutExhaustEndOfTurn;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("SFX")]
        [SerializeField] private EventReference endTurnButtonSFX;
        [SerializeField] private EventReference discardDiceEndTurnSFX;

        [Header("Anomaly Level")]
        [SerializeField] private DifficultyLevel anomalyLevel;

        /// <summary>
        /// True from the start of EndPlayerTurn until BeforeEnemiesTurnCoroutine runs. It decides
        /// whether an entry builds the list or works through it.
        /// </summary>
        [NonSerialized]
        private bool init;

        [NonSerialized]
        private bool astreaFirstPhaseDefeated;

        /// <summary>
        /// While set, the next discard at the turn's end keeps the whole hand. It is cleared
        /// whenever the battle is not ending and no dice were discarded.
        /// </summary>
        [NonSerialized]
        private bool calmTriggered;

        [NonSerialized]
        private bool hiddenAnomalyLevelFirstBossDefeated;

        [Header("Hidden Anomaly Level")]
        [SerializeField] private GameObject hiddenAnomalyLevelTransitionBetweenBossesPrefab;
        [Header("Sea Requiem")]
        [SerializeField] private SeaRequiemAction seaRequiemAction;
        [Header("Debug")]
        [SerializeField] private bool verbose;

        public List<IEnumerator> EndTurnActivations => endTurnActivations;

        /// <summary>
        /// True when no enemy is active or Astrea's first phase has fallen. It mutes the turn
        /// sounds, skips the end-of-turn omens and forces the whole hand to be discarded.
        /// </summary>
        private bool endOfBattle => !currentCorruptedAnimals.IsAnyEnemyActive() || astreaFirstPhaseDefeated;

        public void SetCalmTriggered()
        {
            calmTriggered = true;
        }

        public void OnReset()
        {
            endTurnActivations.Clear();
            nextTurn = true;
            init = false;
            astreaFirstPhaseDefeated = false;
            calmTriggered = false;
            hiddenAnomalyLevelFirstBossDefeated = false;
        }

        /// <summary>
        /// Stops further turns. It marks the hidden anomaly's first boss as beaten only outside the
        /// Heart, in a corruption source battle, with a non-empty second-boss package name set, and
        /// when the second boss fight has not already started.
        /// </summary>
        public void OnCorruptionSourcePurged()
        {
            nextTurn = false;
            if (!mapHandler.IsOnAstreasHeart && mapHandler.CorruptionSourceBattle &&
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.HiddenAnomalyLevelSecondBossPackageName !=
                "" &&
                !ReferenceSingleton<AssetsReference>.Instance.PlayerRunData
                    .HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss)
            {
                hiddenAnomalyLevelFirstBossDefeated = true;
            }
        }

        public void AstreaFirstPhaseDefeated()
        {
            astreaFirstPhaseDefeated = true;
        }

        public override void OnStartState()
        {
            base.OnStartState();

            if (!init)
            {
                ReferenceSingleton<CoroutineHandler>.Instance.Run(EndPlayerTurn());
            }
            else
            {
                if (endTurnActivations.Count > 0)
                {
                    ActivateNextEndTurnActivation();
                }
                else
                {
                    DebugExtensions.DebugLogIfVerbose("No more activations", verbose);
                    ReferenceSingleton<CoroutineHandler>.Instance.Run(BeforeEnemiesTurnCoroutine());
                }
            }
        }

        /// <summary>
        /// EnqueueAction is given true along with the coroutine. Callers make sure the list is not
        /// empty before calling, and EndPlayerTurn always adds at least one entry first.
        /// </summary>
        private void ActivateNextEndTurnActivation()
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;

            DebugExtensions.DebugLogIfVerbose("Activating Next End Turn Activation", verbose);
            DebugExtensions.DebugLogIfVerbose($"EndTurnActivations: {endTurnActivations.Count}", verbose);

            gameStateManager.ActionsQueueState.EnqueueAction(
                endTurnActivations.PopFirst(), true
            );
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }

        /// <summary>
        /// init is set before the one-frame wait, so any re-entry during that wait takes the
        /// draining branch. The discard activation always comes first. It is followed either by the
        /// continuing-turn effects or by exactly one ending activation.
        /// </summary>
        private IEnumerator EndPlayerTurn()
        {
            ReferenceSingleton<GameplayHandler>.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();

            Debug.Log("============================== END PLAYER TURN ==================================");

            endTurnActivations.Clear();

            init = true;

            yield return InvokeAlternatives.WaitOneFrame();

            endTurnActivations.Add(ActivateEndOfTurnOmenActionsAndDiscardDiceActivation());

            // Player and Companions Activations must be on front of all activations lists if nextTurn
            if (nextTurn && currentCorruptedAnimals.activeCorruptedAnimals.Count > 0)
            {
                endTurnActivations.Add(PlayerAndCompanionsEndTurnActivation());

                if (!mapHandler.IsOnAstreasHeart && anomalyLevel.IsTargetsReceivesCorruptionDifficultyLevelActive())
                {
                    // Only outside the Heart, and only while that difficulty level is active.
                    endTurnActivations.Add(ActivateEndOfTurnAnomalyLevelTargetsReceiveCorruption());
                }

                endTurnActivations.Add(OnEndTurnDecreaseEffectsActivation());
            }
            else
            {
                if (astreaFirstPhaseDefeated)
                {
                    endTurnActivations.Add(AstreaFirstPhaseDefeatedActivation());
                }
                else if (hiddenAnomalyLevelFirstBossDefeated)
                {
                    endTurnActivations.Add(HiddenAnomalyLevelFirstBossDefeated());
                }
                else if (!nextTurn || currentCorruptedAnimals.activeCorruptedAnimals.Count == 0)
                {
                    // Victory is reported when no enemy remains or the corruption source has been
                    // purged; the phase and boss transitions take priority.
                    endTurnActivations.Add(BattleWonActivation());
                }
            }

            ActivateNextEndTurnActivation();
        }

        /// <summary>
        /// With pending end-of-turn omens and a battle that is still going, the omen coroutine is
        /// inserted at the front so it runs next. When the hand holds dice, that coroutine is also
        /// given the hand discard as a callback. Otherwise the hand is discarded at once, with a
        /// 0.1 second pause if any dice went.
        /// </summary>
        private IEnumerator ActivateEndOfTurnOmenActionsAndDiscardDiceActivation()
        {
            if (!endOfBattle)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(endTurnButtonSFX);
            }

            if (ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Count > 0)
            {
                if (ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenCheckActivateActions
                    .Count > 0 && !endOfBattle)
                {
                    endTurnActivations.Insert(0,
                        ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance
                            .ActivateEndOfTurnOmenActions(() => { DiscardAllDiceFromHand(); })
                    );
                }
                else if (DiscardAllDiceFromHand())
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }
            else
            {
                if (ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenCheckActivateActions
                    .Count > 0 && !endOfBattle)
                {
                    endTurnActivations.Insert(0,
                        ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance
                            .ActivateEndOfTurnOmenActions()
                    );
                }
            }
        }

        private IEnumerator ActivateEndOfTurnAnomalyLevelTargetsReceiveCorruption()
        {
            yield return new WaitForSeconds(0.3f);
            anomalyLevel.ActivateTargetsReceivesCorruptionDifficultyLevel();
        }

        /// <summary>
        /// Works on a copy of the hand and returns whether anything was discarded. At the end of a
        /// battle every die goes, including dice marked DisableDiscard. Example: in a battle that
        /// is still going, a 5-die hand with 2 dice marked DisableDiscard discards 3. Since 5 is
        /// more than 3, the remaining dice are then repositioned.
        /// </summary>
        private bool DiscardAllDiceFromHand()
        {
            List<DiceInstance> diceToDiscard =
                ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Duplicate();

            if (!endOfBattle)
            {
                // Check Timedistortion Run Modifier and Perpetual Clock Omen
                if (!ReferenceSingleton<RunModifiersManager>.Instance.TimeDistortionRunModifier &&
                    !ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance
                        .IsPerpetualClockOmenActiveActivateAction() && !calmTriggered)
                {
                    diceToDiscard.RemoveAll(diceInstance => diceInstance.DisableDiscard);

                    if (diceToDiscard.Count > 0)
                    {
                        // This compares against the hand count taken before the discard event is
                        // raised.
                        bool dicesStayOnHand = ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Count > diceToDiscard.Count;
                        CheckSeaRequiemAction(diceToDiscard);

                        DiscardAllDiceFromHand(diceToDiscard);

                        if (dicesStayOnHand)
                        {
                            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition();
                        }

                        return true;
                    }
                }

                calmTriggered = false;
            }
            else
            {
                DiscardAllDiceFromHand(diceToDiscard);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes the dice to listeners of the discard event. This method does not change the hand
        /// itself.
        /// </summary>
        private void DiscardAllDiceFromHand(List<DiceInstance> diceToDiscard)
        {
            if (!endOfBattle)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(discardDiceEndTurnSFX);
            }


            OnDiscardUsedDicesWithoutExhaustEndOfTurn.Raise(diceToDiscard);
        }

        /// <summary>
        /// Adds each active companion's sea requiem amount to one count for each discarded die that
        /// has the action. Example: a companion giving 2 plus 3 such dice adds 5. Nothing is added
        /// when the total is 0.
        /// </summary>
        private void CheckSeaRequiemAction(List<DiceInstance> diceToDiscard)
        {
            int counter = 0;

            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                CompanionAbility companion = currentCompanions.ActiveCompanions[i].GetComponent<CompanionAbility>();
                counter += companion.GetSeaRequiemAmount(seaRequiemAction);
            }

            for (int i = 0; i < diceToDiscard.Count; i++)
            {
                if (diceToDiscard[i].Dice.DiceHasAction(seaRequiemAction))
                {
                    counter++;
                }
            }

            if (counter > 0)
            {
                seaRequiemAction.AddSeaRequiem(counter);
            }
        }

        /// <summary>
        /// The end-of-turn effects of the player, every companion and every active enemy are all
        /// run. One 0.3 second wait follows if any of them reported an effect.
        /// </summary>
        private IEnumerator PlayerAndCompanionsEndTurnActivation()
        {
            bool playerAndCompanionsEndTurnActionWasActivate = false;

            // Player
            if (playerGameObjectReference.value.GetComponent<UnitEffects>().OnEndTurnEffects())
            {
                playerAndCompanionsEndTurnActionWasActivate = true;
            }

            // Companion
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                if (currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>().OnEndTurnEffects())
                {
                    playerAndCompanionsEndTurnActionWasActivate = true;
                }
            }

            // Corrupted Animal
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                if (currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>()
                    .EndPlayerTurnEffects())
                {
                    playerAndCompanionsEndTurnActionWasActivate = true;
                }
            }

            if (playerAndCompanionsEndTurnActionWasActivate)
            {
                yield return new WaitForSeconds(0.3f);
            }
        }

        private IEnumerator BattleWonActivation()
        {
            // Only this ending activation raises the victory event. The other two ending
            // activations share the same effects and the 0.5 second wait.
            OnPlayerBattleVictory.Raise();

            playerGameObjectReference.value.GetComponent<PlayerEffects>().OnEndOfBattleEffects();

            yield return new WaitForSeconds(0.5f);
        }

        private IEnumerator AstreaFirstPhaseDefeatedActivation()
        {
            playerGameObjectReference.value.GetComponent<PlayerEffects>().OnEndOfBattleEffects();

            yield return new WaitForSeconds(0.5f);
        }

        private IEnumerator HiddenAnomalyLevelFirstBossDefeated()
        {
            playerGameObjectReference.value.GetComponent<PlayerEffects>().OnEndOfBattleEffects();

            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// Every companion's effects are decreased, but the 0.3 second wait depends only on what
        /// the player's decrease returns.
        /// </summary>
        private IEnumerator OnEndTurnDecreaseEffectsActivation()
        {
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>().OnEndTurnDecreaseEffects();
            }

            if (playerGameObjectReference.value.GetComponent<PlayerEffects>().OnEndTurnDecreaseEffects())
            {
                yield return new WaitForSeconds(0.3f);
            }
        }

        /// <summary>
        /// init is cleared first, so the next entry builds a fresh activation list.
        /// </summary>
        private IEnumerator BeforeEnemiesTurnCoroutine()
        {
            init = false;

            if (astreaFirstPhaseDefeated)
            {
                yield return
                    ReferenceSingleton<CoroutineHandler>.Instance.Run(astreaFirstPhaseToSecondPhaseHandler
                        .AstreaFirstPhaseToSecondPhaseAnimation());
                // The flag is cleared only after the phase animation has finished.
                astreaFirstPhaseDefeated = false;
            }
            else if (hiddenAnomalyLevelFirstBossDefeated)
            {
                yield return new WaitForSeconds(0.2f);
                // The transition prefab's pool is added before an object is taken from it by the
                // prefab's name.
                ReferenceSingleton<PoolHandler>.Instance.AddPool(hiddenAnomalyLevelTransitionBetweenBossesPrefab);
                ReferenceSingleton<PoolHandler>.Instance.GetObject(hiddenAnomalyLevelTransitionBetweenBossesPrefab.name)
                    .GetComponent<HiddenAnomalyLevelTransitionBetweenBosses>().Initialize();
                hiddenAnomalyLevelFirstBossDefeated = false;
            }
            else
            {
                yield return new WaitForSeconds(0.2f);

                PlayerEffects playerEffects = playerGameObjectReference.value.GetComponent<PlayerEffects>();

                if (mapHandler.CorruptionSourceBattle)
                {
                    // While the hourglass mirage turn is active, no next turn is started here.
                    if (nextTurn)
                    {
                        if (!playerEffects.IsHourglassMirageTurnActive())
                        {
                            ReferenceSingleton<TurnManager>.Instance.StartNextTurn();
                        }
                    }
                    else
                    {
                        // Dice still in hand are discarded before the battle ends, unless the
                        // end-of-battle state was already entered. The end-of-battle state itself
                        // is entered at most once.
                        if (!ReferenceSingleton<GameStateManager>.Instance
                                .IsCurrentGameStateNonBattleStateAndUnlockablesStateOrEndOfBattleStateHasAlreadyBeingCalled() &&
                            ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Count > 0)
                        {
                            DiscardAllDiceFromHand();
                            yield return new WaitForSeconds(0.3f);
                        }

                        ReferenceSingleton<GameStateManager>.Instance.TryEnterEndOfBattleStateFirstTimeOnly();
                    }
                }
                else if (currentCorruptedAnimals.activeCorruptedAnimals.Count > 0)
                {
                    if (!playerEffects.IsHourglassMirageTurnActive())
                    {
                        ReferenceSingleton<TurnManager>.Instance.StartNextTurn();
                    }
                }
                else
                {
                    if (!ReferenceSingleton<GameStateManager>.Instance
                            .IsCurrentGameStateNonBattleStateAndUnlockablesStateOrEndOfBattleStateHasAlreadyBeingCalled() &&
                        ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Count > 0)
                    {
                        DiscardAllDiceFromHand();
                        yield return new WaitForSeconds(0.3f);
                    }

                    ReferenceSingleton<GameStateManager>.Instance.TryEnterEndOfBattleStateFirstTimeOnly();
                }
            }
        }
    }
}
