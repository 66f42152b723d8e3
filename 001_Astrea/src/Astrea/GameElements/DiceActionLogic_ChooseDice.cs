/*
 * Dice action variant with no override, so grabbing it behaves like the base. It only exposes a
 * second game state and a void event for choosing dice to outside code.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    [CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/Choose Dice", fileName = "DiceActionLogic_ChooseDice")]
    public class DiceActionLogic_ChooseDice : DiceActionLogic
    {
        [SerializeField] private GameStates.GameState chooseDicesState = default;
        public GameStates.GameState ChooseDicesState => chooseDicesState;

        [SerializeField] private GalreNia.Events.VoidEvent OnChooseDiceState = default;
        public GalreNia.Events.VoidEvent OnChooseDiceStateEvent => OnChooseDiceState;
    }
}
