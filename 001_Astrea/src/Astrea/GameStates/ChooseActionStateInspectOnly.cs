/*
 * Battle state that only resets the gameplay time scale on start, without the dice resets or
 * turn-ending checks of the action-choosing state.
 */
using UnityEngine;
using GalreNia;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "ChooseActionStateInspectOnly", menuName = "Data/Battle/Game States/Choose Action State Inspect Only")]
    public class ChooseActionStateInspectOnly : GameState
    {
        public override void OnStartState()
        {
            base.OnStartState();
            Debug.Log("ChooseActionStateInspectOnly OnStartState");
            ReferenceSingleton<GameplayHandler>.Instance.ResetTimeScale();
        }
    }
}
