/*
 * Serializable UnityEvent taking an int, so responses can be wired in the Inspector.
 */
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityIntEvent : UnityEvent<int> { }
}
