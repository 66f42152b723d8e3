/*
 * A game state that, when it starts, runs the base state's start logic and then raises a void
 * event for listeners to go to the map.
 */
using UnityEngine;
using GalreNiaEvents = GalreNia.Events;
using AstreaGameStates = Astrea.GameStates.GameState;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MapState", menuName = "Data/Battle/Game States/MapState")]
    public class MapState : AstreaGameStates
    {
        [SerializeField] private GalreNiaEvents.VoidEvent OnGoToMap;

        public override void OnStartState()
        {
            base.OnStartState();
            OnGoToMap.Raise();
        }
    }
}
