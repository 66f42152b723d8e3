using System;
using System.Collections;
using System.Collections.Generic;
using GalreNia;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// En este state se controla las activaciones de los enemigos.
    /// </summary>
    [CreateAssetMenu(fileName = "CorruptPlayerState", menuName = "Data/Battle/Game States/Corrupt Player State")]
    public class CorruptPlayerState : GameStates.GameState
    {
        /// <summary>
        /// Enemies taking part in the battle. The activation queue is built from this list at the
        /// start of each enemy turn.
        /// </summary>
        [Header("Active Enemies")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        /// <summary>
        /// Activaciones de los eventos.
        /// </summary>
        [NonSerialized]
        private List<IEnumerator> enemiesActivations = new List<IEnumerator>();

        [Header("Events")]
        [SerializeField] private GalreNia.Events.VoidEvent OnEndCorruptPlayerState;
        [SerializeField] private GalreNia.Events.VoidEvent OnStartCorruptPlayerState;

        [Header("Debug")]

        [SerializeField] private bool verbose;

        /// <summary>
        /// Si esta activo no se ejecutan las activaciones de los enemigos
        /// </summary>
        [NonSerialized]
        private bool stopEnemiesAttacks;

        /// <summary>
        /// Set once the enemy turn's queue has been built. Every branch that hands the turn on
        /// clears it, so the next enemy turn builds a fresh queue.
        /// </summary>
        [NonSerialized]
        private bool isInit;

        /// <summary>
        /// Active enemies in combat
        /// </summary>
        private List<GameObject> activeCorruptedAnimals => currentCorruptedAnimals.activeCorruptedAnimals;

        /// <summary>
        /// Al resetear el estado
        /// </summary>
        public void OnReset()
        {
            // Keeps a leftover queue or stop flag from one battle out of the next.
            enemiesActivations.Clear();
            stopEnemiesAttacks = false;
            isInit = false;
        }

        /// <summary>
        /// Cuando la fuente de la corrupción es eliminada.
        /// </summary>
        public void OnCorruptionSourcePurged()
        {
            // This only sets a flag. Queued activations stay in the list and are skipped the next
            // time this state is entered.
            stopEnemiesAttacks = true;
        }

        /// <summary>
        /// Al entrar en el estado.
        /// </summary>
        public override void OnStartState()
        {
            // This state is entered once to build the enemy queue and again after every queued
            // activation ends. The branches are checked in order: the stop flag wins over pending
            // activations, and the empty-enemy check only runs once the queue is drained.
            base.OnStartState();

            DebugExtensions.DebugLogIfVerbose("EnemiesActivations: " + enemiesActivations.Count.ToString(), verbose);

            GameStateManager gameStateManager = GameStateManager.Instance;
            TurnManager turnManager = TurnManager.Instance;

            // Si no se ha inicializado el estado.
            if (!isInit)
            {
                // Iniciar turno de los enemigos.
                CoroutineHandler.Instance.Run(StartEnemiesTurn());
            }

            // No se ejecutan las activaciones de los enemigos
            else if (stopEnemiesAttacks)
            {
                DebugExtensions.DebugLogIfVerbose("Stop attacks", verbose);

                // Cambiamos el turno pero sin activaciones.
                turnManager.StartNextTurnWithNoActivations();

                // Cambiamos el estado directamente.
                gameStateManager.SetChooseActionState();

                // Cleared so the next enemy turn rebuilds its queue.
                isInit = false;
            }


            //Activar la reaccion de los enemigos
            else if (enemiesActivations.Count > 0)
            {
                // Runs one activation per entry. The queue state comes back here afterwards, and
                // that entry pops the next one.
                ActivateNextEnemyActivation();

            }

            // No hay enemigos y se ha inicializado el estado => empezar el estado del jugador.
            else if(currentCorruptedAnimals.activeCorruptedAnimals.Count == 0)
            {
                // Cambiamos el turno pero sin activaciones.
                turnManager.StartNextTurnWithNoActivations();

                // Cambiamos el estado directamente.
                GameStateManager.Instance.TryEnterEndPlayerTurnStateIfNotEndOfBattleStateAlreadyCalled();

                // Cleared so the next enemy turn rebuilds its queue.
                isInit = false;
                
            }
            // Terminar el turno verdadero.
            else
            {
                DebugExtensions.DebugLogIfVerbose("No more activations", verbose);

                // Raised before StartNextTurn, so listeners see the end of the enemy phase before
                // the next turn's start events.
                OnEndCorruptPlayerState.Raise();

                // Empezar el turno del jugador.
                turnManager.StartNextTurn();
               
                // Cleared so the next enemy turn rebuilds its queue.
                isInit = false;
               
            }
        }

        /// <summary>
        /// Activar la siguiente activación de un reacción de un enemigo.
        /// </summary>
        private void ActivateNextEnemyActivation()
        {
            // Cambiar el estado actual por la cola de eventos, 
            //ese estado ira sacando eventos uno a uno hasta llegar a madurar
            GameStateManager gameStateManager = GameStateManager.Instance;

            DebugExtensions.DebugLogIfVerbose("Activating Next Enemy Activation", verbose);
            // PopFirst takes the head, so activations run in insertion order: for each enemy,
            // start, basic dice, boost dice, end of turn, reset.
            gameStateManager.ActionsQueueState.EnqueueAction(enemiesActivations.PopFirst(), true);
            gameStateManager.SetState(gameStateManager.ActionsQueueState, false);
        }

        /// <summary>
        /// El turno de los enemigos.
        /// </summary>
        private IEnumerator StartEnemiesTurn()
        {
            Debug.Log($"============================== ENEMY TURN ==================================");
            // Discards any activations left from an interrupted turn.
            enemiesActivations.Clear();

            stopEnemiesAttacks = false;

            // Set before the delay. From here on, OnStartState takes the other branches instead of
            // starting another enemy turn.
            isInit = true;

            DebugExtensions.DebugLogIfVerbose("EnemiesActivations: " + enemiesActivations.Count.ToString(), verbose);

            yield return new WaitForSeconds(0.8f);

            OnStartCorruptPlayerState.Raise();

            // Por cada enemigo activo.
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                // Every active enemy needs a CorruptedAnimalActivation component, or the calls
                // below fail.
                CorruptedAnimalActivation corruptedAnimalActivation = activeCorruptedAnimals[i].GetComponent<CorruptedAnimalActivation>();

               
                // Only the returned enumerators are stored here. The actions queue state runs them
                // later, one per entry.
                enemiesActivations.Add(corruptedAnimalActivation.StartTurnActivation());

                //// Añadir las activaciones de los dados a la de los enemigos.
                // Añade la activación del dado básico
                if (corruptedAnimalActivation.BasicDiceSpawned)
                {
                    enemiesActivations.Add(corruptedAnimalActivation.BasicDiceActivation(AnimationType.Attack));

                    // Añadir la del dado alterable si el dado básico ha sido spawneado.
                    if (corruptedAnimalActivation.BoostDiceSpawned)
                    {
                        enemiesActivations.Add(corruptedAnimalActivation.BoostDiceActivation(AnimationType.Attack));
                    }
                }


                //// Añade la activación de fin de turno
                enemiesActivations.Add(corruptedAnimalActivation.EndOfTurnActivation());

                // For each enemy, the reset always comes after its end-of-turn activation.
                enemiesActivations.Add(corruptedAnimalActivation.EndOfTurnResetActivation());

            }

            DebugExtensions.DebugLogIfVerbose("EnemiesActivations: " + enemiesActivations.Count.ToString(), verbose);

            // Activar la siguiente activación.
            ActivateNextEnemyActivation();

        }

        /// <summary>
        /// No usado.
        /// </summary>
        public override void OnEndState()
        {

        }
    }
}
