/*
 * Serializable wrapper holding a value and a UnityEvent that fires with the new value only when
 * Value is set to something not Equal to the current one. Register creates the event on demand.
 * Kill removes listeners, drops the event and resets the value without notifying anyone.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace SolriTo
{
    [Serializable]
    public class Observer<T>
    {
        #region SerializeField
        [SerializeField] private T value;
        [SerializeField] private UnityEvent<T> onValueChanged;
        #endregion
        #region Properties
        public T Value { get => value; set => Set(value); }
        #endregion
        #region Constructors
        /// <summary>
        /// The constructor assigns the fields directly, so the starting value raises no event.
        /// </summary>
        public Observer(T value = default, UnityEvent<T> onValueChanged = null) => (this.value, this.onValueChanged) = (value, onValueChanged);
        #endregion
        #region Methods
        #region Private
        void Set(T newValue)
        {
            // Static object.Equals also handles null on either side, so setting an equal value
            // does nothing and raises no event.
            if (Equals(value, newValue)) return;

            value = newValue;
            Invoke();
        }
        void Invoke() => onValueChanged?.Invoke(value);
        #endregion
        #region Public
        public void Register(UnityAction<T> callback)
        {
            if (callback == null) return;

            // Creating the event here lets Register work after Kill or after construction with a
            // null event.
            if (onValueChanged == null) onValueChanged = new UnityEvent<T>();
            onValueChanged.AddListener(callback);
        }
        public void Unregister(UnityAction<T> callback)
        {
            if (callback == null) return;

            if (onValueChanged == null) return;
            onValueChanged.RemoveListener(callback);
        }
        public void Clear() => onValueChanged?.RemoveAllListeners();
        public void Kill()
        {
            Clear();
            onValueChanged = null;
            // Assigned to the field rather than through Value, so no listener sees the reset.
            value = default;
        }
        #endregion
        #endregion
    }

}
