/*
 * Serializable UnityEvent taking a Void value, so responses are wired in the Inspector.
 */
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityVoidEvent : UnityEvent<Void> { }
}
