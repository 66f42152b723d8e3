/*
 * Serializable UnityEvent taking a string and an int, wired in the Inspector.
 */
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityStringIntEvent : UnityEvent<string, int> { }
}
