/*
 * Two-argument event asset; its empty default handler keeps EventListeners non-null, so Raise
 * works with no subscribers.
 */
using System;
using UnityEngine;

namespace GalreNia.Events
{
    [Serializable]
    public abstract class GameEventTwoParams<T0, T1> : ScriptableObject
    {
        public event Action<T0, T1> EventListeners = (a, b) => { };
        public void Raise(T0 item, T1 item2)
        {
            EventListeners.Invoke(item, item2);
        }
    }
}
