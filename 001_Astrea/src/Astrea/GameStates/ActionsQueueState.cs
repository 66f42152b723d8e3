/*
 * Holds the battle's coroutine queues in the ScriptableObject as runtime-only lists that are never
 * written to the asset. Callers fill them through the Enqueue, Insert and Set methods. Entering
 * the state records where to return and starts RunQueues on the CoroutineHandler unless a run is
 * already alive. The running and executing flags are shared by OnStartState, RunQueues and
 * IsAnyActionOnQueuesOrAnyActionsExecuting, and OnReset clears every list and flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalreNia;
using GalreNia.Events;
using UnityEngine;

namespace Astrea.GameStates
{
    // Runs queued battle coroutines one at a time. Each step takes the head of the first non-empty
    // queue in the order below, so an action queued while another runs waits for it. When every
    // queue is empty and no die is rolling, the game goes back to the turn state that sent it here
    // (that state then queues its next activation), or else, after the draw, to the player's turn, and in the player's
    // turn to choosing an action.
    [CreateAssetMenu(fileName = "ActionsQueueState", menuName = "Data/Battle/Game States/Actions Queue State")]
    public class ActionsQueueState : GameState
    {
        /// <summary>
        /// Raised each time the queues drain, before the state changes.
        /// </summary>
        [Header("Events")]
        [SerializeField] private VoidEvent OnActionsOnQueueEnded = default;
        public VoidEvent OnActionsOnQueueEndedRef => OnActionsOnQueueEnded;

        [Header("Enemies")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals = default;
        public CurrentCorruptedAnimals CurrentCorruptedAnimals => currentCorruptedAnimals;

        [Header("Debug")]
        [SerializeField] private bool verbose = default;

        [NonSerialized] private List<IEnumerator> onBeforeAllActions = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> playerLoseHeartAction = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> companionAndEnemyDefeatSetupActions = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> companionAndEnemyDefeatAnimationActions = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> companionAndEnemyDefeatActions = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> astreaBallActions = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> beforeMainActions = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> actions = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> startOfTurnActions = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> afflictionReliefHealbotForcefulStreamActions = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> nefariousPulseDischargeRuinActions = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> afterCrimsonEquinoxDiceActivationAction = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> afterActions = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> afterAfterActions = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> aphoticInstinctAction = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> calmAction = new List<IEnumerator>();
        [NonSerialized] private List<IEnumerator> evilSoulHeatAction = new List<IEnumerator>();

        [NonSerialized] private List<IEnumerator>[] queuesInOrder;
        /// <summary>
        /// The array is built on first use from the list fields and keeps the same list objects.
        /// Its order is the priority: index 0 runs first.
        /// </summary>
        private List<IEnumerator>[] QueuesInOrder => queuesInOrder ??= new[]
        {
            onBeforeAllActions, playerLoseHeartAction, companionAndEnemyDefeatSetupActions,
            companionAndEnemyDefeatAnimationActions, companionAndEnemyDefeatActions, astreaBallActions,
            beforeMainActions, actions, startOfTurnActions, afflictionReliefHealbotForcefulStreamActions,
            nefariousPulseDischargeRuinActions, afterCrimsonEquinoxDiceActivationAction, afterActions,
            afterAfterActions, aphoticInstinctAction, calmAction, evilSoulHeatAction
        };

        // Set by a star ability so that the next normal purify/corrupt wait is not queued.
        [NonSerialized] public bool DisableEnqueueNormalPurifyCorruptCoroutineAction;

        // Set when the battle's corruption source is defeated.
        [NonSerialized] public bool CorruptionSourcePurged;

        /// <summary>
        /// running means a RunQueues coroutine is alive. executing means a dequeued coroutine is
        /// being waited on.
        /// </summary>
        [NonSerialized] private bool running;
        [NonSerialized] private bool executing;
        /// <summary>
        /// The turn state to go back to once the queues drain. It is set only by OnStartState and
        /// cleared when it is used or when a run is cut off.
        /// </summary>
        [NonSerialized] private GameState returnState;

        public void OnReset()
        {
            // Clearing through QueuesInOrder covers all 17 lists.
            for (int i = 0; i < QueuesInOrder.Length; i++)
                QueuesInOrder[i].Clear();
            DisableEnqueueNormalPurifyCorruptCoroutineAction = false;
            CorruptionSourcePurged = false;
            running = false;
            executing = false;
            returnState = null;
        }

        public override void OnStartState()
        {
            base.OnStartState();

            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            GameState previous = gameStateManager.PreviouslyGameState;
            // Only these four states are recorded. Coming from any other state leaves returnState
            // as it was, possibly null.
            if (previous != null && (previous == gameStateManager.StartPlayerTurnState || previous == gameStateManager.EndPlayerTurnState
                || previous == gameStateManager.CorruptPlayerState || previous == gameStateManager.EndOfAllTurnState))
            {
                returnState = previous;
            }

            // Re-entering while a queued coroutine still runs lets that same run go on.
            if (!running)
            {
                running = true;
                // running is set before Run, so a re-entry while this run is alive does not start
                // a second one.
                ReferenceSingleton<CoroutineHandler>.Instance.Run(RunQueues());
            }
        }

        public bool IsAnyActionOnQueuesOrAnyActionsExecuting()
        {
            // This counts as busy even when every list is empty, because a dequeued coroutine no
            // longer sits in its list.
            if (executing)
                return true;
            for (int i = 0; i < QueuesInOrder.Length; i++)
            {
                if (QueuesInOrder[i].Count > 0)
                    return true;
            }
            return false;
        }

        public void EnqueueAction(IEnumerator action, bool enqueueBefore = false)
        {
            // Inserting at the front puts the action ahead of the others in the main actions list.
            // It still waits behind every non-empty list that comes earlier in QueuesInOrder.
            if (enqueueBefore)
                actions.Insert(0, action);
            else
                actions.Add(action);
        }

        public void EnqueueOnBeforeAllActionsAction(IEnumerator action) => onBeforeAllActions.Add(action);
        public void EnqueueCompanionAndEnemyDefeatSetupCoroutines(IEnumerator action) => companionAndEnemyDefeatSetupActions.Add(action);
        public void EnqueueCompanionAndEnemyDefeatAnimationCoroutines(IEnumerator action) => companionAndEnemyDefeatAnimationActions.Add(action);
        public void EnqueueCompanionAndEnemyDefeatAction(IEnumerator action) => companionAndEnemyDefeatActions.Add(action);
        public void EnqueueAstreaBallAction(IEnumerator action) => astreaBallActions.Add(action);
        public void EnqueueBeforeMainActionAction(IEnumerator action) => beforeMainActions.Add(action);
        public void EnqueueStartOfTurnAction(IEnumerator action) => startOfTurnActions.Add(action);
        public void InsertAsNextStartOfTurnAction(IEnumerator action) => startOfTurnActions.Insert(0, action);
        public void EnqueueAfflictionReliefHealbotForcefulStreamAction(IEnumerator action) => afflictionReliefHealbotForcefulStreamActions.Add(action);
        public void EnqueueNefariousPulseDischargeRuinAction(IEnumerator action) => nefariousPulseDischargeRuinActions.Add(action);
        public void EnqueueAfterAction(IEnumerator action) => afterActions.Add(action);
        public void EnqueueAfterAfterAction(IEnumerator action) => afterAfterActions.Add(action);

        // The Set methods hold a single coroutine: a second call replaces the first.
        public void SetPlayerLoseHeartCoroutine(IEnumerator action) => SetSingle(playerLoseHeartAction, action);
        public void SetAfterCrimsomEquinoxDiceActivationAction(IEnumerator action) => SetSingle(afterCrimsonEquinoxDiceActivationAction, action);
        public void SetAphoticInstinctAction(IEnumerator action) => SetSingle(aphoticInstinctAction, action);
        public void SetCalmActionAction(IEnumerator action) => SetSingle(calmAction, action);
        public void SetEvilSoulHeatAction(IEnumerator action) => SetSingle(evilSoulHeatAction, action);

        private void SetSingle(List<IEnumerator> slot, IEnumerator action)
        {
            // Clearing first keeps at most one coroutine in the slot.
            slot.Clear();
            slot.Add(action);
        }

        // Queues a wait long enough for the corruption gauges to update after a purify or corrupt,
        // so defeats are queued before the queue ends.
        public void EnqueueNormalPurifyCorruptCoroutineAction()
        {
            if (DisableEnqueueNormalPurifyCorruptCoroutineAction)
            {
                // The flag is reset here, so one setting skips only one wait.
                DisableEnqueueNormalPurifyCorruptCoroutineAction = false;
                return;
            }
            actions.Add(NormalPurifyCorruptCoroutine());
        }

        private IEnumerator NormalPurifyCorruptCoroutine()
        {
            // Waits one frame more than BattleHandler's corruption update count.
            yield return InvokeAlternatives.WaitForFrames(ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1);
        }

        private IEnumerator DequeueNext()
        {
            // The scan starts from index 0 at every step. So a higher-priority coroutine queued
            // during a run goes ahead of lower ones already waiting.
            for (int i = 0; i < QueuesInOrder.Length; i++)
            {
                if (QueuesInOrder[i].Count > 0)
                    return QueuesInOrder[i].PopFirst();
            }
            return null;
        }

        private IEnumerator RunQueues()
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // Another state taking over stops the run; what is left waits for the next entry.
            while (gameStateManager.CurrentState == this)
            {
                IEnumerator next = DequeueNext();
                if (next != null)
                {
                    DebugExtensions.DebugLogIfVerbose("ActionsQueueState: running next action", verbose);
                    executing = true;
                    // The loop waits for the dequeued coroutine to finish before it takes the next
                    // one.
                    yield return next;
                    executing = false;
                }
                else if (ReferenceSingleton<DiceRollingHandler>.Instance.IsDiceRolling)
                {
                    // With nothing queued but dice still rolling, it waits a frame, because the
                    // rolls may still queue actions.
                    yield return null;
                }
                else
                {
                    // running is cleared before QueueEnded. If the state change there brings the
                    // game back into this state, a new run can start.
                    running = false;
                    QueueEnded();
                    yield break;
                }
            }
            // Reached only when another state took over during the loop. Coroutines still queued
            // stay for the next entry, and returnState is dropped.
            running = false;
            returnState = null;
        }

        private void QueueEnded()
        {
            DebugExtensions.DebugLogIfVerbose("ActionsQueueState: queue ended", verbose);
            OnActionsOnQueueEnded?.Raise();

            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // A listener of the event may already have changed the state; if so, nothing more is
            // done here.
            if (gameStateManager.CurrentState != this)
                return;

            GameState next = returnState;
            // Cleared before SetState so a later entry does not reuse it.
            returnState = null;
            if (next != null)
            {
                gameStateManager.SetState(next);
            }
            else
            {
                // The draw turn ends once its draw and roll are done: the player's turn follows.
                TurnManager turnManager = ReferenceSingleton<TurnManager>.Instance;
                // In any other turn no state is set, and the game stays in this state with empty
                // queues.
                if (turnManager.CurrentTurn == turnManager.DrawTurn)
                    turnManager.StartNextTurn();
                else if (turnManager.CurrentTurn == turnManager.PlayerTurn)
                    gameStateManager.SetChooseActionState();
            }
        }
    }
}
