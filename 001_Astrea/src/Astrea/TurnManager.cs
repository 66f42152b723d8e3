using UnityEngine;

namespace Astrea
{
	/// <summary>
	/// Class responsible for keeping track of the player's turns.
	/// </summary>

	public class TurnManager : ReferenceSingleton<TurnManager>
	{
		/// <summary>
		/// Player turn not tutorial
		/// </summary>
		[Header("Turns Map")]
		[SerializeField] private PlayerTurn playerTurn;
		[SerializeField] private PlayerTurnTutorial playerTurnTutorial;
		[SerializeField] private EnemyTurn enemyTurn;
		[SerializeField] private DrawTurn drawTurn;
		[SerializeField] private EndOfAllTurn endOfAllTurn;

		[Header("Runtime")]
		[SerializeField] private int turnIndex;
		/// <summary>
		/// The ordered cycle of turns. Index 1 is the player-turn slot, since SetPlayerTurnTutorial
		/// overwrites it.
		/// </summary>
		[SerializeField] private Turn[] turns;
		[SerializeField] private Turn currentTurn;
		[SerializeField] private Turn previousTurn;

		private bool ambushBattle;

		public void InitializeBattle(bool ambushBattle)
		{
			this.ambushBattle = ambushBattle;
		}

		public void SetPlayerTurnTutorial(PlayerTurn playerTurnTutorial)
		{
			playerTurn = playerTurnTutorial;
			// Replaces slot 1 of the cycle, so turns must hold at least two entries.
			turns[1] = playerTurnTutorial;
		}

		public void EndOfBattleInitialize()
		{
			ambushBattle = false;
			ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.EndTurnsBattle();
		}

		public void InitializeTurnsBattle()
		{
			ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.InitializeTurnsBattle();
		}

		/// <summary>
		/// Establecer el primer turno.
		/// </summary>
		public void InitializeTurn()
		{
			SetTurn(turns[0]);
		}

		/// <summary>
		/// Empezar el siguiente turno.
		/// </summary>
		public void StartNextTurn()
		{
			previousTurn = currentTurn;
			
			// Wraps around. With 4 turns, index 3 goes back to 0.
			turnIndex++;

			if (turnIndex > turns.Length - 1)
			{
				turnIndex = 0;
			}

			SetTurn(turns[turnIndex]);
		}

		/// <summary>
		/// Para saltarse el siguiente turno y ir directamente al siguiente al siguiente.
		/// </summary>
		public void JumpNextTurn()
		{
			previousTurn = currentTurn;
			
			// Going past the end resets to 0 instead of wrapping. With 4 turns, index 3 becomes 5,
			// which resets to 0, so turn 1 is not reached.
			turnIndex += 2;

			if (turnIndex > turns.Length - 1)
			{
				turnIndex = 0;
			}

			SetTurn(turns[turnIndex]);
		}

		/// <summary>
		/// Establecer turno.
		/// </summary>
		/// <param name="turn"></param>
		private void SetTurn(Turn turn)
		{
			// Si el turno actual existe primero ejecutar el fin de ese turno.
			if (currentTurn != null)
			{
				// The old turn's end always runs before the new turn's start.
				previousTurn = currentTurn;
				currentTurn.OnEndTurn();
			}

			// Establecer el turno
			for (int i = 0; i < turns.Length; i++)
			{
				// The index is taken from the turn's position in the cycle. If the same asset is
				// listed twice, the last match wins.
				if (turns[i] == turn)
				{
					turnIndex = i;
				}
			}

			currentTurn = turn;

			// Ejecutar el inicio del nuevo turno.
			currentTurn.OnStartTurn();
		}

		/// <summary>
		/// Empezar el siguiente turno sin lanzar ninguna activacion.
		/// </summary>
		public void StartNextTurnWithNoActivations()
		{
			previousTurn = currentTurn;
			
			turnIndex++;

			if (turnIndex > turns.Length - 1)
			{
				turnIndex = 0;
			}

			// OnEndTurn and OnStartTurn are not called, so start logic such as the enemy turn's
			// state switch is skipped. The caller must set the next state itself.
			SetTurnWithNoActivations(turns[turnIndex]);
		}

		/// <summary>
		/// Establecer el turno pero sin lanzar los eventos de inicio y fin del mismo.
		/// </summary>
		private void SetTurnWithNoActivations(Turn turn)
		{
			previousTurn = currentTurn;
			
			currentTurn = turn;

			currentTurn.SetTurnName();
		}

		public Turn CurrentTurn => currentTurn;

		public bool AmbushBattle => ambushBattle;

		public PlayerTurn PlayerTurn => playerTurn;
		public PlayerTurnTutorial PlayerTurnTutorial => playerTurnTutorial;

		public EnemyTurn EnemyTurn => enemyTurn;

		public DrawTurn DrawTurn => drawTurn;

		public EndOfAllTurn EndOfAllTurn => endOfAllTurn;
	}
}
