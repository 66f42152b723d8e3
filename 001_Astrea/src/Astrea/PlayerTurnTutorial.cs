using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Turno en el que el jugador puede hacer cosas en el tutorial
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerTurnTutorial", menuName = "Data/Battle/Turns/PlayerTurnTutorial")]
    public class PlayerTurnTutorial : PlayerTurn
    {
        /// <summary>
        /// Put this to true to skip the first player start turn, it will continue to keep its value as true until battle ends.
        /// </summary>
        public bool skipPlayerStartTurn = true;

        [SerializeField] private GalreNia.Events.VoidEvent OnPlayerTurnTutorialStartedSkipPlayerStartTurn;

        /// <summary>
        /// Al empezar el turno.
        /// </summary>
        public override void OnStartTurn()
        {
            // Only the first start is skipped: the flag is cleared and an event is raised instead,
            // so the tutorial drives that turn itself. Later starts behave like a normal player
            // turn.
            if (!skipPlayerStartTurn)
            {
                base.OnStartTurn();
            }
            else
            {
                // On a ScriptableObject asset, this value changed in play mode can stay changed in
                // the editor.
                skipPlayerStartTurn = false;
                OnPlayerTurnTutorialStartedSkipPlayerStartTurn.Raise();
            }
        }
    }
}
