/*
 * Game state asset that runs one of two action arrays, mouse or joystick, chosen when the state
 * starts. OnStartState picks the array, starts each action and raises the change events. Execute
 * forwards each tick, and OnEndState ends each action and raises the end event. The target and
 * highlight setters broadcast lists to the same array.
 */
using Astrea.Balancing;
using Astrea.InventoryElements;
using Astrea.Translations;
using GalreNia.Variables;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;


namespace Astrea.GameStates
{
    [CreateAssetMenu(menuName = "Data/Battle/Game States/Default GameState")]
    public class GameState : ScriptableObject
    {
        [Header("State Variables")]
        [SerializeField] private GalreNia.Events.StringEvent OnStateChange = default;
        [SerializeField] private GalreNia.Events.VoidEvent OnStateChangeVoid = default;
        [SerializeField] private GalreNia.Events.VoidEvent OnEndStateEvent = default;
        public GalreNia.Events.VoidEvent OnStateChangeVoidEvent => OnStateChangeVoid;

        [Header("Mouse")]
        [SerializeField] private Action[] mouseActions = default;
        [Header("Joystick")]
        [SerializeField] private Action[] joystickActions = default;

        /// <summary>
        /// Points at the chosen array itself rather than a copy. Execute, OnEndState and both
        /// setters iterate it, so they depend on OnStartState having run.
        /// </summary>
        [SerializeField] private Action[] actions;

        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        public virtual void OnStartState()
        {
            // Input device is sampled only here, so switching device mid-state keeps the old
            // action set until the next start.
            if (inputManager.IsJoystickBeingUsed)
                SetJoystickActions();
            else
                SetMouseActions();

           for (var i = 0; i < actions.Length; i++)
                actions[i].OnStartState();

            // Raised after all actions have started; the string event carries the asset's name.
            OnStateChange.Raise(this.name);
            OnStateChangeVoid?.Raise();
        }

      private void SetMouseActions()
      {
         actions = mouseActions;
      }

      private void SetJoystickActions()
      {
         actions = joystickActions;
      }

      public void Execute(float d)
        {
            for (var i = 0; i < actions.Length; i++)
                actions[i].Execute(d);
        }

        public virtual void OnEndState()
        {
            for (var i = 0; i < actions.Length; i++)
                actions[i].OnEndState();

            OnEndStateEvent?.Raise();
        }

        public virtual void SetTargetOnActions(List<GameObject> actionTargets)
        {
            for (var i = 0; i < actions.Length; i++)
                actions[i].SetActionTargets( actionTargets );
        }
        public virtual void SetHighlightTargetOnActions(List<GameObject> actionTargets)
        {
            for (var i = 0; i < actions.Length; i++)
                actions[i].SetActionHighlightTargets(actionTargets);
        }
    }
}
