/*
 * Subscribes TriggerResponses to the channel in OnEnable and removes it in OnDisable, so a
 * disabled listener receives nothing. Each raised value goes to the serialized UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GalreNia.Events
{
    /// <summary>
    /// Registers with its channel while enabled and forwards each raised value to its response.
    /// </summary>
    public abstract class GameEventListener<T, GE, UER> : MonoBehaviour where GE : GameEvent<T> where UER : UnityEvent<T>
    {
        [SerializeField] protected GE _GameEvent;
        [SerializeField] protected UER _UnityEventResponse;
        #region MonoBehaviour Methods

        protected void OnEnable()
        {
            // Casting to object compares the plain reference and skips Unity's destroyed-object
            // check. An unassigned channel leaves the listener unsubscribed.
            if ((object)_GameEvent == null) { return; }
            _GameEvent.EventListeners += TriggerResponses;
        }

        protected void OnDisable()
        {
            if ((object)_GameEvent == null) { return; }
            _GameEvent.EventListeners -= TriggerResponses;
        }

        [ContextMenu("Trigger Responses")]
        public void TriggerResponses(T val)
        {
            _UnityEventResponse.Invoke(val);
        }

        #endregion
    }
}
