/*
 * Serializable UnityEvent taking a bool, so responses can be wired in the Inspector.
 */
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityBoolEvent : UnityEvent<bool> { }
}
