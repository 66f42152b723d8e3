/*
 * Runs the player's start-of-turn sequence as a chain of queued coroutines. The first entry builds
 * an ordered list of activations (omens, pre-draw effects, run modifiers, then player and
 * companion start effects) and queues the first one on the actions-queue state. Each later entry
 * while init is set queues the next one, and once the list is empty it draws dice and clears init.
 * The chain advances only when this state is entered again after each activation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using GalreNia.Variables;
using Astrea.Balancing;
using Astrea.BattleActions;

namespace Astrea.GameStates
{
    [CreateAssetMenu(menuName = "Data/Battle/Game States/Start Player Turn State", fileName = "StartPlayerTurnState")]
    public class StartPlayerTurnState : GameState
    {
        [Header("Player Runes")]
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes = default;

        [Header("Enemies")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals = default;

        [Header("Events")]
        [SerializeField] private GalreNia.Events.VoidEvent OnUpdatePlayerCorruption = default;

        [Header("Components")]
        [SerializeField] private GameObjectReference playerGameObjectReference = default;
        [SerializeField] private CurrentCompanions currentCompanions = default;

        [Header("Debug")]
        [SerializeField] private bool verbose = default;

        /// <summary>
        /// Not serialized, so the list and the flag below are runtime-only and never saved into the
        /// asset.
        /// </summary>
        [NonSerialized] private List<IEnumerator> startTurnActivations = new List<IEnumerator>();
        /// <summary>
        /// Exposes the same list instance, so outside code can change pending activations before
        /// they run.
        /// </summary>
        public List<IEnumerator> StartTurnActivations => startTurnActivations;
        /// <summary>
        /// Chooses between building the sequence and advancing it in OnStartState. It is set when
        /// building starts and cleared after dice are drawn.
        /// </summary>
        [NonSerialized] private bool init;

        public void OnReset()
        {
            startTurnActivations.Clear();
            init = false;
        }

        public override void OnStartState()
        {
            // Base start runs first, so this state's actions are started and change events raised
            // before any turn logic.
            base.OnStartState();
            GalreNia.CoroutineHandler coroutineHandler = ReferenceSingleton<GalreNia.CoroutineHandler>.Instance;
            if (!init)
            {
                
                // A ScriptableObject cannot start coroutines, so the build runs on the shared
                // coroutine handler.
                coroutineHandler.Run(StartPlayerTurn());
            }
            else
            {
                if (startTurnActivations.Count > 0)
                {
                    ActivateNextStartTurnActivation();
                }
                else
                {
                    DebugExtensions.DebugLogIfVerbose("No more activations", verbose);
                    // An empty list with init still set means every activation has run, so dice
                    // are drawn next.
                    coroutineHandler.Run(DrawDiceFromStartOfTurn());
                }
            }
        }
        private void ActivateNextStartTurnActivation()
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            DebugExtensions.DebugLogIfVerbose("Activating Next Start Turn Activation", verbose);
            DebugExtensions.DebugLogIfVerbose("StartTurnActivations: "+startTurnActivations.Count.ToString(), verbose);
            // The front entry is queued, keeping the order in which StartPlayerTurn added the
            // activations.
            gameStateManager.ActionsQueueState.EnqueueAction(startTurnActivations.PopFirst(), true);
            // Leaving for the queue state is what lets the activation run. The chain advances only
            // when this state is entered again.
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }
        private IEnumerator StartPlayerTurn()
        {
            Debug.Log("============================== PLAYER TURN ==================================");
            // Drops any activations still pending before the new list is built.
            startTurnActivations.Clear();
            // Set before the first yield, so any re-entry from here on advances instead of
            // starting a second build.
            init = true;
            // Rune usage carries over between turns while the player has the fallen star;
            // otherwise it resets each turn.
            if (!playerCurrentRunes.PlayerHaveFallenStar)
            {
                playerCurrentRunes.usedRuneIndexes.Clear();
            }
            yield return new WaitForSeconds(0.15f);

            // OMENS
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartOmensStartOfPlayerTurn();

                AssetsReference assets = ReferenceSingleton<AssetsReference>.Instance;

            // Per-turn effect counters reset before any activation is built or run.
            assets.PlayerRunData.RestartEffectsPerTurnCounters();


            // BRIGHT RESONATOR OMENS

            startTurnActivations.Add(ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.ActivateBrightResonatorOmenAction());


            // LIGHT SHIELD OMENS

            startTurnActivations.Add(ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.ActivateStartOfTurneforeLightShieldRemovalOmenActions());

            // ON BEFORE BEFORE DRAW PHASE COROUTINES
            startTurnActivations.Add(OnBeforeBeforeDrawDicePhaseEffects());


            // ON BEFORE DRAW PHASE COROUTINES

            startTurnActivations.Add(OnBeforeDrawDicePhaseEffects());

            // START OF TURN OMENS

            startTurnActivations.Add(ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.ActivateStartOfTurnOmenActions());

            // RUN MODIFIERS
            startTurnActivations.Add(ReferenceSingleton<Astrea.RunModifiers.RunModifiersManager>.Instance.ActivateStartOfTurnRunModifierActions());

            // Seventh and last entry. Iterator methods of this class only create an enumerator
            // here; their bodies, including the GetComponent lookups, run later when the queue
            // iterates them, after the earlier entries.
            startTurnActivations.Add(PlayerAndCompanionsStartTurnActivation());

            // Queues the first entry; each later one is pulled by a re-entry into this state.
            ActivateNextStartTurnActivation();
        }
        /// <summary>
        /// Runs each unit's before-before-draw effect: player first, then active companions, then
        /// corrupted animals. Any true result means one shared 0.3 s wait, not one per unit.
        /// </summary>
        private IEnumerator OnBeforeBeforeDrawDicePhaseEffects()
        {
            bool hasDelayed = false;
            List<GameObject> activeCompanions = currentCompanions.ActiveCompanions;
            if (playerGameObjectReference.value.GetComponent<UnitEffects>().OnBeforeBeforeDrawDicePhaseEffect()) hasDelayed = true;
            for (int i = 0; i < activeCompanions.Count; i++)
            {
                if (activeCompanions[i].GetComponent<UnitEffects>().OnBeforeBeforeDrawDicePhaseEffect()) hasDelayed = true;
            }
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                if (currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().OnBeforeBeforeDrawDicePhaseEffect()) hasDelayed = true;
            }
            if (hasDelayed) yield return new WaitForSeconds(0.3f);
        }
        /// <summary>
        /// Same pattern for the before-draw effects, followed by an optional wait for a sentinel
        /// auto-repair.
        /// </summary>
        private IEnumerator OnBeforeDrawDicePhaseEffects()
        {
            bool hasDelayed = false;
            if (playerGameObjectReference.value.GetComponent<UnitEffects>().OnBeforeDrawDicePhaseEffects()) hasDelayed = true;
            Debug.Log("-------------OnBeforeDrawDicePhaseEffects currentCompanions.currentCompanions.RuntimeCompanions.Count: "+currentCompanions.RuntimeCompanions.Count.ToString());
            Debug.Log("-------------OnBeforeDrawDicePhaseEffects currentCompanions.ActiveCompanions.Count: "+currentCompanions.ActiveCompanions.Count.ToString());
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                
                if (currentCompanions.ActiveCompanions[i] == null)
                {
                    Debug.Log("-------------OnBeforeDrawDicePhaseEffects currentCompanions.ActiveCompanions[i] IS NULL-------------");
                }
                UnitEffects companionUnitEffects = currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>();
                if (companionUnitEffects == null)
                {
                    Debug.Log("-------------OnBeforeDrawDicePhaseEffects currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>() IS NULL-------------");
                }
                
                if (companionUnitEffects.OnBeforeDrawDicePhaseEffects()) hasDelayed = true;
            }
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                if (currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().OnBeforeDrawDicePhaseEffects()) hasDelayed = true;
            }
            if (hasDelayed) yield return new WaitForSeconds(0.3f);

            // Stays zero unless a decayed sentinel passes its broken-turns check. The whole check
            // is skipped while the malfunctioning-sentinels run modifier is active.
            float delayForStartPlayerTurnState=0;

            // SENTINELS DELAY

            if (!ReferenceSingleton<Astrea.RunModifiers.RunModifiersManager>.Instance.MalfunctioningSentinelsRunModifierActive)
            {
                // Runs from the last index down, so the delay kept comes from the lowest-index
                // match. For example, matches at index 2 with 0.5 s and index 0 with 1.0 s give
                // 1.0 s.
                for (int i = currentCompanions.DecayedCompanions.Count - 1; i >= 0; i--)
                {
                    CompanionInitializer companionInitializer = currentCompanions.DecayedCompanions[i].GetComponent<CompanionInitializer>();
                    if (companionInitializer.CheckSentinelBrokenTurnsCounter())
                    {
                        delayForStartPlayerTurnState = companionInitializer.SentinelAutoRepairHUD.CompanionRepairedAutomaticallyDelayForStartPlayerTurnState;
                    }
                }
            }
            if (delayForStartPlayerTurnState > 0)
            {
                yield return new WaitForSeconds(delayForStartPlayerTurnState);
            }
            
        }
        /// <summary>
        /// Start-of-turn effects for the player, then each active companion. A single 0.3 s wait
        /// follows if any of them reported needing time.
        /// </summary>
        private IEnumerator PlayerAndCompanionsStartTurnActivation()
        {
            bool hasDelayed = false;

            UnitEffects playerUnitEffects = playerGameObjectReference.value.GetComponent<UnitEffects>();

            if (playerUnitEffects.OnStartTurnEffects()) hasDelayed = true;
            Debug.Log("-------------CompanionsStartTurnActivation currentCompanions.currentCompanions.RuntimeCompanions.Count: "+currentCompanions.RuntimeCompanions.Count.ToString());
            Debug.Log("-------------CompanionsStartTurnActivation currentCompanions.ActiveCompanions.Count: "+currentCompanions.ActiveCompanions.Count.ToString());
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                
                if (currentCompanions.ActiveCompanions[i] == null)
                {
                    Debug.Log("-------------CompanionsStartTurnActivation currentCompanions.ActiveCompanions[i] IS NULL-------------");
                }
                UnitEffects companionUnitEffects = currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>();
                if (companionUnitEffects == null)
                {
                    Debug.Log("-------------CompanionsStartTurnActivation currentCompanions.ActiveCompanions[i].GetComponent<UnitEffects>() IS NULL-------------");
                }
                if (companionUnitEffects.OnStartTurnEffects()) hasDelayed = true;
            }
            if (hasDelayed) yield return new WaitForSeconds(0.3f);
        }
        /// <summary>
        /// Final step once the list is empty. After a short pause, it blocks interaction, queues
        /// the dice-drawing coroutine with false where activations pass true, and switches to the
        /// queue state to run it.
        /// </summary>
        private IEnumerator DrawDiceFromStartOfTurn()
        {
            yield return new WaitForSeconds(0.3f);
            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ReferenceSingleton<DiceDrawingHandler>.Instance.DrawingDiceCoroutine(), false);
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();

            // Raised right after the queue state is set, without waiting here for the draw
            // coroutine.
            OnUpdatePlayerCorruption.Raise();

            // Cleared so the next entry into this state rebuilds the whole sequence.
            init = false;
        }
    }
}
