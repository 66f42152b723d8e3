/*
 * Base asset for a dice action's targeting logic. Grabbing an action switches the game state
 * manager to the configured state, and subclasses then feed targets to that state's actions.
 */
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/Default", fileName = "DiceActionLogic")]
    public class DiceActionLogic : ScriptableObject
    {
        [Header("Assets")]
        [SerializeField] protected GameStates.GameState actionGameState = default;
        public GameStates.GameState ActionGameState => actionGameState;

        public virtual void ActionGrabbed()
        {
            ReferenceSingleton<GameStateManager>.Instance.SetState(actionGameState);
        }
    }
}
