/*
 * Turn step that counts a new battle turn before running the base start logic, then hands control
 * to the start-player-turn game state.
 */
using UnityEngine;
using Astrea;
using GalreNia.Events;

[CreateAssetMenu(fileName = "DrawTurn", menuName = "Data/Battle/Turns/Draw Turn")]
public class DrawTurn : Turn
{
    public override void OnStartTurn()
    {
		ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.IncreaseBattleTurn();

		base.OnStartTurn();

		ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.StartPlayerTurnState, false, false);
    }
    public override void OnEndTurn() {}
}
