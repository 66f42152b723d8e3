/*
 * Turn step whose only action on start is switching the game to the end-of-all-turns state.
 */
using UnityEngine;
using Astrea;
using GalreNia.Events;

[CreateAssetMenu(fileName = "EndOfAllTurns", menuName = "Data/Battle/Turns/End Of All Turn")]
public class EndOfAllTurn : Turn
{
	public override void OnStartTurn()
	{
		ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.EndOfAllTurnState, false, false);
    }
}
