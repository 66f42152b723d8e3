/*
 * Holds the battle and non-battle game state assets, tracks which one is current and drives it
 * every frame. SetState is the single point of transition: it applies its guards (death lock, same
 * state, end-of-battle queue lock), ends the outgoing state, records it as the previous one and
 * starts the incoming one. The Set and TryEnter helpers wrap SetState with extra checks on turn
 * ownership, dice rolling and the current state, and TryEnterChooseActionState can put its check
 * off by several frames. ResetGameStateSOs clears the per-battle flags, CheckSothisTutorial has to
 * run before InitializeBattle for the tutorial path to take effect, and OnBossDefeated stops the
 * per-frame run stats once the final area's check passes.
 */
using Astrea.GameStates;
using Astrea.RunModifiers;
using DG.Tweening;
using FMODUnity;
using GalreNia.Events;
using NaughtyAttributes;
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace Astrea
{
    /// <summary>
    /// The helpers below find the current state by comparing it with these serialized fields, and
    /// ResetGameStateSOs calls OnReset on several of them directly, so those references have to be
    /// assigned.
    /// </summary>
    public class GameStateManager : ReferenceSingleton<GameStateManager>
    {
        [Header("State Map")]

        [SerializeField] private ChooseActionState chooseActionState;
        public ChooseActionState ChooseActionState => chooseActionState;

        [SerializeField] private ActionsQueueState actionsQueueState;
        public ActionsQueueState ActionsQueueState => actionsQueueState;

        [SerializeField] private InitializeBattleState initializeBattleState;
        public InitializeBattleState InitializeBattleState => initializeBattleState;

        [SerializeField] private StartPlayerTurnState startPlayerTurnState;
        public StartPlayerTurnState StartPlayerTurnState => startPlayerTurnState;

        [SerializeField] private GameState diceTargetCastState;
        public GameState DiceTargetCastState => diceTargetCastState;

        [SerializeField] private GameState chooseDiceState;
        public GameState ChooseDiceState => chooseDiceState;

        [SerializeField] private GameState chooseDiceOnPoolState;
        public GameState ChooseDiceOnPoolState => chooseDiceOnPoolState;

        [SerializeField] private GameState choosePlayerDiceState;
        public GameState ChoosePlayerDiceState => choosePlayerDiceState;

        [SerializeField] private GameState chooseEnemyDiceState;
        public GameState ChooseEnemyDiceState => chooseEnemyDiceState;

        [SerializeField] private EndPlayerTurnState endPlayerTurnState;
        public EndPlayerTurnState EndPlayerTurnState => endPlayerTurnState;

        [SerializeField] private GameState precisionActionState;
        public GameState PrecisionActionState => precisionActionState;

        [SerializeField] private EndOfAllTurnState endOfAllTurnState;
        public EndOfAllTurnState EndOfAllTurnState => endOfAllTurnState;

        [SerializeField] private GameState deathState;
        public GameState DeathState => deathState;

        [SerializeField] private GameState noInteractionState;
        public GameState NoInteractionState => noInteractionState;

        [SerializeField] private ChooseActionStateInspectOnly chooseActionStateInspectOnly;
        public GameState ChooseActionStateInspectOnly => chooseActionStateInspectOnly;

        [SerializeField] private List<GameState> noEnterChooseActionStates;
        public List<GameState> NoEnterChooseActionStates => noEnterChooseActionStates;

        [Header("Non Battle State Map")]

        [SerializeField] private EndOfBattleState endOfBattleState;
        public EndOfBattleState EndOfBattleState => endOfBattleState;

        [SerializeField] private GameState playerRewardState;
        public GameState PlayerRewardState => playerRewardState;

        [SerializeField] private MapState mapState;
        public GameState MapState => mapState;

        [SerializeField] private GameState playerUnlockablesState;
        public GameState PlayerUnlockablesState => playerUnlockablesState;

        [Header("Enemy State Map")]
        [SerializeField] private CorruptPlayerState corruptPlayerState;
        public CorruptPlayerState CorruptPlayerState => corruptPlayerState;

        [Header("Run Modifiers State")]
        [SerializeField] private GameState sealedPoolRunModifierChoosingDiceState;
        public GameState SealedPoolRunModifierChoosingDiceState => sealedPoolRunModifierChoosingDiceState;

        [Header("Assets")]
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private GameController gameController;

        [Header("Tutorial")]
        [SerializeField] private GameObject sothisTutorialHandlerPrefab;
        /// <summary>
        /// Set by CheckSothisTutorial and used up by the next InitializeBattle call, which then
        /// plays the tutorial highlight instead of starting the battle.
        /// </summary>
        private bool sothisTutorialActive;
        private SothisTutorialHandler sothisTutorialHandler;

        [Header("Locks")]
        public bool EndOfBattleStateQueueLock;

        [Header("Always Active Actions")]

        [SerializeField] private Astrea.GameStates.Action[] alwaysActiveActions;
        /// <summary>
        /// Run each frame only while the game is not paused and IsJoystickBeingUsedDynamicInput
        /// reports false.
        /// </summary>
        [SerializeField] private Astrea.GameStates.Action[] alwaysActiveDuringBattleSceneButOnPauseMenuActions;

        [SerializeField] private OnMouseRightClickPreviewDice onMouseRightClickPreviewDice;

        [Header("Debug")]

        [SerializeField] private bool verbose;
        [SerializeField] private GameState debugState;

        [Header("Runtime")]

        [SerializeField] private GameState currentState;
        public GameState CurrentState => currentState;

        /// <summary>
        /// Takes the outgoing state on every transition that gets past SetState's guards.
        /// </summary>
        [SerializeField] private GameState previouslyGameState;
        public GameState PreviouslyGameState => previouslyGameState;

        /// <summary>
        /// Starts true, so PlayerRunStats.Execute is skipped in Update until SetLoading(false) is
        /// called.
        /// </summary>
        [ShowNonSerializedField] private bool loading = true;
        /// <summary>
        /// Stops only currentState.Execute; both action lists keep running.
        /// </summary>
        [ShowNonSerializedField] private bool disableCurrentStateInput;
        public void SetDisableCurrentStateInput(bool value) => disableCurrentStateInput = value;

        /// <summary>
        /// The inspect-only variant also counts as being on the choose-action state.
        /// </summary>
        public bool IsOnChooseActionState => currentState == chooseActionState || currentState == chooseActionStateInspectOnly;
        public bool IsOnDeathState => currentState == deathState;

        /// <summary>
        /// Set by TryEnterEndOfBattleStateFirstTimeOnly. It blocks both a second end-of-battle
        /// transition and the end-player-turn transition until ResetGameStateSOs clears it.
        /// </summary>
        [ShowNonSerializedField] private bool endOfBattleStateAlreadyCalled;
        public bool EndOfBattleStateAlreadyCalled => endOfBattleStateAlreadyCalled;
        /// <summary>
        /// Set by OnBossDefeated to stop PlayerRunStats.Execute in Update; nothing here sets it
        /// back to false.
        /// </summary>
        private bool runEnded;

        public bool IsOnPlayerUnlockablesState => currentState == playerUnlockablesState;

        public void SetLoading(bool value) => loading = value;

        /// <summary>
        /// Builds a new list on every read, so each Contains check allocates. Unlike
        /// nonBattleStateAndUnlockablesState, it leaves out the unlockables state.
        /// </summary>
        private List<GameState> nonBattleState
        {
            get
            {
                List<GameState> result = new List<GameState>();
                result.Add(endOfBattleState);
                result.Add(playerRewardState);
                result.Add(mapState);
                return result;
            }
        }
        public bool CurrentGameStateIsNonBattleState() => nonBattleState.Contains(currentState);
        private List<GameState> nonBattleStateAndUnlockablesState
        {
            get
            {
                List<GameState> result = new List<GameState>();
                result.Add(endOfBattleState);
                result.Add(playerRewardState);
                result.Add(mapState);
                result.Add(playerUnlockablesState);
                return result;
            }
        }

        /// <summary>
        /// True once the end-of-battle transition has been taken in this battle, or while the
        /// current state is a post-battle state or the unlockables state.
        /// TryEnterEndOfBattleStateFirstTimeOnly uses it as its guard.
        /// </summary>
        public bool IsCurrentGameStateNonBattleStateAndUnlockablesStateOrEndOfBattleStateHasAlreadyBeingCalled() => endOfBattleStateAlreadyCalled || nonBattleStateAndUnlockablesState.Contains(currentState);

        public bool CurrentGameStateIsNonBattleStateAndUnlockablesState() => nonBattleStateAndUnlockablesState.Contains(currentState);

        /// <summary>
        /// Clears the queue lock and the already-called flag so the next battle inherits neither,
        /// then has each listed state and the right-click preview action run its own OnReset.
        /// </summary>
        public void ResetGameStateSOs()
        {
            EndOfBattleStateQueueLock = false;
            endOfBattleStateAlreadyCalled = false;
            corruptPlayerState.OnReset();
            startPlayerTurnState.OnReset();
            endPlayerTurnState.OnReset();
            actionsQueueState.OnReset();
            chooseActionState.OnReset();
            endOfBattleState.OnReset();
            endOfAllTurnState.OnReset();
            onMouseRightClickPreviewDice.OnReset();
        }
        public void InitializeBattleResetGameStateSOs()
        {
            ResetGameStateSOs();
        }

        /// <summary>
        /// Starts battle initialization unless the tutorial flag is set. If it is, this call only
        /// plays the tutorial highlight and clears the flag, so a later call is needed to enter
        /// initializeBattleState.
        /// </summary>
        public void InitializeBattle()
        {
            if (!sothisTutorialActive)
            {
                SetState(initializeBattleState);
            }
            else
            {
                sothisTutorialHandler.PlayHighlightAnimationAndShowTooltip();
                sothisTutorialActive = false;
            }
        }

        /// <summary>
        /// All four conditions must hold: the current character is named Sothis, has zero XP and is
        /// on the first level of the first area. The manager then switches to the no-interaction
        /// state and spawns the tutorial handler, which InitializeBattle uses on its next call.
        /// </summary>
        public void CheckSothisTutorial()
        {
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName == "Sothis" &&
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression.CharacterXP == 0 &&
                mapHandler.CurrentAreaIndex == 0 && mapHandler.CurrentAreaLevelIndex == 0)
            {
                sothisTutorialActive = true;
                SetNoInteractionState();
                sothisTutorialHandler = Instantiate(sothisTutorialHandlerPrefab).GetComponent<SothisTutorialHandler>();
            }
        }

        /// <summary>
        /// The per-frame order is run stats, then the current state, then the always-active
        /// actions, then the pause-sensitive list. Pausing stops everything except the
        /// always-active list.
        /// </summary>
        private void Update()
        {
            if (!runEnded && !ReferenceSingleton<InputManager>.Instance.IsPaused && !loading)
            {
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.Execute();
            }
            if (!disableCurrentStateInput && !ReferenceSingleton<InputManager>.Instance.IsPaused)
            {
                currentState.Execute(Time.deltaTime);
            }

            for (int i = 0; i < alwaysActiveActions.Length; i++)
            {
                alwaysActiveActions[i].Execute(Time.deltaTime);
            }

            if (!ReferenceSingleton<InputManager>.Instance.IsPaused && !ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsedDynamicInput())
            {
                for (int i = 0; i < alwaysActiveDuringBattleSceneButOnPauseMenuActions.Length; i++)
                {
                    alwaysActiveDuringBattleSceneButOnPauseMenuActions[i].Execute(Time.deltaTime);
                }
            }
        }

        /// <summary>
        /// Guards are checked in order before anything changes. On the death state, only the
        /// unlockables state can be entered. Re-entering the current state is ignored. The
        /// end-of-battle state is refused while the queue lock is set. A rejected call keeps the
        /// current state and does not call OnEndState.
        /// </summary>
        public void SetState(GameState gameState, bool skipOnStart = false, bool skipOnEnd = false)
        {
            if (currentState == deathState && gameState != playerUnlockablesState)
            {
                DebugExtensions.DebugLogIfVerbose($"GameStateManager: {gameState.name} Trying to enter another state when on death state", verbose);
                return;
            }

            if (currentState == gameState)
            {
                DebugExtensions.DebugLogIfVerbose($"GameStateManager: {gameState.name} Trying to enter same state again", verbose);
                return;
            }

            if (gameState == endOfBattleState && EndOfBattleStateQueueLock)
            {
                DebugExtensions.DebugLogIfVerbose($"GameStateManager: {gameState.name} Trying to enter EndOfBattleState with EndOfBattleStateQueueLock On", verbose);
                return;
            }

            if (currentState != null)
            {
                DebugExtensions.DebugLogIfVerbose($"============================== ON END STATE: {currentState.name}  ==================================", verbose);
                if (!skipOnEnd)
                {
                    // OnEndState runs before currentState is reassigned, so code inside it still
                    // sees the outgoing state as CurrentState.
                    currentState.OnEndState();
                }
            }

            previouslyGameState = currentState;

            if (gameState == previouslyGameState)
            {
                DebugExtensions.DebugLogIfVerbose("GameStateManager: Trying to change to previously state", verbose);
                if (previouslyGameState != null)
                {
                    previouslyGameState = null;
                    currentState = gameState; ;
                    DebugExtensions.DebugLogIfVerbose($"============================== ON START PREVIOUSLY STATE: {currentState.name}  ==================================", verbose);
                    if (!skipOnStart)
                    {
                        currentState.OnStartState();
                    }
                }
                else
                {
                    DebugExtensions.DebugLogIfVerbose("GameStateManager: No previously state, go to default state ChooseActionState", verbose);
                    SetState(chooseActionState);
                }
            }
            else
            {
                DebugExtensions.DebugLogIfVerbose("GameStateManager: Trying to change to new state", verbose);
                // A null target clears the current state and calls no OnStartState.
                if (gameState == null)
                {
                    DebugExtensions.DebugLogIfVerbose("GameStateManager: State null", verbose);
                    currentState = gameState;
                    return;
                }

                // currentState is assigned before OnStartState, so if a start hook calls SetState,
                // the guards compare the request against the new state, not the old one.
                currentState = gameState;
                DebugExtensions.DebugLogIfVerbose($"============================== ON START STATE: {currentState.name}  ==================================", verbose);
                if (!skipOnStart)
                {
                    currentState.OnStartState();
                }
            }
        }
        /// <summary>
        /// Switches to the no-interaction state only during the player's turn, and only when the
        /// current state is neither null nor one of the listed busy states. In every other case the
        /// call does nothing.
        /// </summary>
        public void TryEnterNoInteractionState()
        {
            TurnManager turnManager = ReferenceSingleton<TurnManager>.Instance;
            if (turnManager.CurrentTurn == turnManager.PlayerTurn
                && currentState != actionsQueueState
                && currentState != initializeBattleState
                && currentState != startPlayerTurnState
                && currentState != endPlayerTurnState
                && currentState != mapState
                && currentState != precisionActionState
                && currentState != null)
            {
                SetNoInteractionState();
            }
        }

        /// <summary>
        /// The eligibility test is wrapped in a closure so it runs after the delay. It therefore
        /// checks the state and the dice-roll status at that later frame, not at call time.
        /// </summary>
        public void TryEnterChooseActionState(WaitForFramesType waitForFramesType = WaitForFramesType.ThreeFrames)
        {
            System.Action tryEnterChooseActionStateAction = () =>
            {
                // Enters the choose-action state only on the player's turn, with no dice rolling,
                // and from a state outside this exclusion list. Calls from an excluded state, such
                // as a dice-choosing state or the actions queue, are dropped.
                if (ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.PlayerTurn
                    && !ReferenceSingleton<DiceRollingHandler>.Instance.IsDiceRolling
                    && currentState != actionsQueueState
                    && currentState != initializeBattleState
                    && currentState != startPlayerTurnState
                    && currentState != diceTargetCastState
                    && currentState != chooseDiceState
                    && currentState != chooseDiceOnPoolState
                    && currentState != choosePlayerDiceState
                    && currentState != chooseEnemyDiceState
                    && currentState != endPlayerTurnState
                    && currentState != precisionActionState
                    && currentState != deathState
                    && currentState != endOfBattleState
                    && currentState != corruptPlayerState
                    && currentState != playerRewardState
                    && currentState != mapState
                    && currentState != null)
                {
                    SetChooseActionState();
                }
                return;
            };

            int framesToWait = 0;
            if (waitForFramesType == WaitForFramesType.ThreeFrames)
            {
                framesToWait = 3;
            }
            else if (waitForFramesType == WaitForFramesType.WaitToUpdateCorruptionFrames)
            {
                // Waits one frame more than the battle handler's corruption update delay; for
                // example, a delay of 2 gives 3 frames.
                framesToWait = ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1;
            }

            // Any other wait type leaves the count at 0, and the check runs at once in this frame.
            if (framesToWait == 0)
            {
                tryEnterChooseActionStateAction();
            }
            else
            {
                InvokeAlternatives.InvokeAfterMultipleFrames(this, framesToWait, () =>
                {
                    tryEnterChooseActionStateAction();
                    return;
                });
            }
        }

        /// <summary>
        /// Refuses while dice are rolling; SetState's own guards still apply after this check.
        /// </summary>
        public void SetChooseActionState()
        {
            if (ReferenceSingleton<DiceRollingHandler>.Instance.IsDiceRolling)
            {
                return;
            }

            SetState(chooseActionState);
        }
        public void SetNoInteractionState()
        {
            SetState(noInteractionState);
        }
        public void SetActionsQueueState()
        {
            SetState(actionsQueueState);
        }

        public void SetPlayerRewardStateState()
        {
            SetState(playerRewardState);
        }

        /// <summary>
        /// The lock is cleared first, because SetState would otherwise reject the end-of-battle
        /// state. The write goes through the singleton instance, not through this object's field.
        /// </summary>
        public void SetEndOfBattleStateWithQueueLockFalse()
        {
            ReferenceSingleton<GameStateManager>.Instance.EndOfBattleStateQueueLock = false;
            SetState(endOfBattleState);
        }

        /// <summary>
        /// The already-called flag is set before the transition, so a repeat request, even one made
        /// from the state's own start hook, fails the guard. The lock is cleared so that SetState
        /// accepts the transition.
        /// </summary>
        public void TryEnterEndOfBattleStateFirstTimeOnly()
        {
            if (!IsCurrentGameStateNonBattleStateAndUnlockablesStateOrEndOfBattleStateHasAlreadyBeingCalled())
            {
                endOfBattleStateAlreadyCalled = true;
                EndOfBattleStateQueueLock = false;
                SetState(EndOfBattleState);
            }
            else
            {
                Debug.Log($"--GameStateManager: Trying to enter EndOfBattleState with endOfBattleStateAlreadyCalled!!!--");
            }
        }
        /// <summary>
        /// Does nothing once the end-of-battle transition has been taken. Otherwise it raises the
        /// actions-queue-ended event before switching, so the listeners run while the previous
        /// state is still current.
        /// </summary>
        public void TryEnterEndPlayerTurnStateIfNotEndOfBattleStateAlreadyCalled(bool onActionsOnQueueEndedRefEvent = false)
        {
            if (!endOfBattleStateAlreadyCalled)
            {
                actionsQueueState.OnActionsOnQueueEndedRef.Raise();
                SetState(endPlayerTurnState);
            }
            else
            {
                Debug.Log($"--GameStateManager: Trying to enter EndPlayerTurnState with endOfBattleStateAlreadyCalled!!!--");
            }
        }

        /// <summary>
        /// Compares the current area with the last boss area index. That index is 0 when
        /// gameController.IsDemo is set, 3 when CurrentRunAstreasHeartEnabled is set, and 2
        /// otherwise. For example, with IsDemo off and the Heart flag off, area index 2 ends the
        /// run and area 1 does not.
        /// </summary>
        public void OnBossDefeated()
        {
            int lastBossAreaIndex;
            if (gameController.IsDemo)
            {
                lastBossAreaIndex = 0;
            }
            else
            {
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreasHeartEnabled)
                {
                    lastBossAreaIndex = 3;
                }
                else
                {
                    lastBossAreaIndex = 2;
                }
            }

            if (mapHandler.CurrentAreaIndex == lastBossAreaIndex)
            {
                runEnded = true;
            }
        }
    }
}
