/*
 * Starting the enemy turn runs the base turn start and calls ResetAllDiceJustPlayed on both the
 * draw pool and the discard. It then hands control to the corrupt player state.
 */
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Turno de los enemigos
    /// </summary>
    [CreateAssetMenu(fileName = "EnemyTurn", menuName = "Data/Battle/Turns/Enemy Turn")]
    public class EnemyTurn : Turn
    {
        /// <summary>
        /// Inicio del turno.
        /// </summary>
        public override void OnStartTurn()
        {
            base.OnStartTurn();

            ReferenceSingleton<AssetsReference>.Instance.DrawPool.ResetAllDiceJustPlayed();
            ReferenceSingleton<AssetsReference>.Instance.Discard.ResetAllDiceJustPlayed();
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            gameStateManager.SetState(gameStateManager.CorruptPlayerState, false);
        }
    }
}
