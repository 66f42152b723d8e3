/*
 * Game state that the state manager enters twice per round. The first entry raises the
 * end-of-all-turns event and waits briefly. If no action queue has taken over by then, it
 * re-enters itself, and that second entry starts the next turn and clears the flag.
 */
using System.Collections;
using Astrea;
using Astrea.GameStates;
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "EndOfAllTurnState", menuName = "Data/Battle/Game States/EndOfAllTurn State")]
public class EndOfAllTurnState : GameState
{
	[Header("Events")]
	[SerializeField] private VoidEvent OnEndOfAllTurns = null;

	/// <summary>
	/// Not serialized, so the flag is not stored in the asset. OnReset must clear it when play
	/// restarts.
	/// </summary>
	[System.NonSerialized] private bool isInitialized;

	public void OnReset()
	{
		isInitialized = false;
	}

	public override void OnStartState()
	{
		base.OnStartState();

		if (!isInitialized)
		{
			ReferenceSingleton<CoroutineHandler>.Instance.Run(StartEndOfAllTurns());
		}
		else
		{
			ReferenceSingleton<TurnManager>.Instance.StartNextTurn();
			isInitialized = false;
		}
	}
	private IEnumerator StartEndOfAllTurns()
	{
        Debug.Log("============================== END OF ALL TURN ==================================");
        isInitialized = true;
		OnEndOfAllTurns.Raise();

        // small delay to avoid this turn to get satted over another turn
		yield return new WaitForSeconds(0.15f);

		// If the actions queue is running, the flag stays true, so the next entry into this state
		// advances the turn instead of raising the event again.
		if (ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState)
		{
			OnStartState();
		}
	}
	public override void OnEndState() {}
}
