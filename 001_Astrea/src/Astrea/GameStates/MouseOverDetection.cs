using System;
using UnityEngine;

namespace Astrea.GameStates
{
    /// <summary>
    /// Runs the mouse-over actions that belong to the current game state, every frame that
    /// MouseOverHandler drives it.
    /// </summary>
    [CreateAssetMenu(fileName = "MouseOverDetection", menuName = "Data/Battle/Mouse Over Detection")]
    public class MouseOverDetection : ScriptableObject
    {
        [Serializable]
        public class StateMouseOverActions
        {
            public GameState gameState;
            public Action[] actions;
        }

        [SerializeField] private StateMouseOverActions[] stateMouseOverActions;

        [NonSerialized] private GameState lastGameState;
        [NonSerialized] private StateMouseOverActions lastStateMouseOverActions;

        public void Execute(float d)
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            if (gameStateManager == null) return;

            GameState currentState = gameStateManager.CurrentState;
            if (currentState != lastGameState)
            {
                lastGameState = currentState;
                lastStateMouseOverActions = Array.Find(stateMouseOverActions, s => s.gameState == currentState);
            }
            if (lastStateMouseOverActions == null) return;

            for (int i = 0; i < lastStateMouseOverActions.actions.Length; i++)
            {
                lastStateMouseOverActions.actions[i].Execute(d);
            }
        }

        /// <summary>
        /// Forgets the state seen last, so the next Execute looks its actions up again.
        /// </summary>
        public void OnReset()
        {
            lastGameState = null;
            lastStateMouseOverActions = null;
        }
    }
}
