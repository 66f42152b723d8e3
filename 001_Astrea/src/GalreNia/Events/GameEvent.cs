using System;
using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// One-value channel asset: Raise hands the value to every listener registered with it.
    /// </summary>
    [Serializable]
    public abstract class GameEvent<T> : ScriptableObject
    {
        public event Action<T> EventListeners = a => { };

        public void Raise(T item)
        {
            EventListeners.Invoke(item);
        }
    }
}
