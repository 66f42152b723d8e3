/*
 * Serializable UnityEvent taking a string, so responses can be wired in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityStringEvent : UnityEvent<string> { }
}
