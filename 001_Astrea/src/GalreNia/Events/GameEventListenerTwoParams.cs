/*
 * Generic component that subscribes TriggerResponses to a two-argument event asset while enabled
 * and unsubscribes while disabled, passing both arguments to a serialized UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GalreNia.Events
{
    public abstract class GameEventListenerTwoParams<T0, T1, GE, UER> : MonoBehaviour where GE : GameEventTwoParams<T0, T1> where UER : UnityEvent<T0, T1>
    {
        [SerializeField] protected GE _GameEvent;
        [SerializeField] protected UER _UnityEventResponse;
        #region MonoBehaviour Methods

        protected void OnEnable()
        {
            // The object cast skips Unity's overloaded null check, so only an unassigned reference
            // returns early.
            if ((object)_GameEvent == null) { return; }
            _GameEvent.EventListeners += TriggerResponses;
        }

        protected void OnDisable()
        {
            if ((object)_GameEvent == null) { return; }
            _GameEvent.EventListeners -= TriggerResponses;
        }

        [ContextMenu("Trigger Responses")]
        public void TriggerResponses(T0 val, T1 val2)
        {
            // Both values go to the Inspector-wired responses in their original order.
            _UnityEventResponse.Invoke(val, val2);
        }

        #endregion
    }
}
