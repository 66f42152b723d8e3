using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Turno en el que el jugador puede hacer cosas, el turno estandar.
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerTurn", menuName = "Data/Battle/Turns/Player Turn")]
    public class PlayerTurn : Turn
    {
        /// <summary>
        /// Al empezar el turno.
        /// </summary>
        public override void OnStartTurn()
        {
            // The base call raises the start event and the turn name before the choose-action
            // state begins.
            base.OnStartTurn();

            // Empieza el estado de escoger acción.
            GameStateManager.Instance.SetChooseActionState();
        }
    }
}
