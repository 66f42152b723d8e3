/*
 * Serializable UnityEvent taking a float, so responses can be wired in the Inspector.
 */
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityFloatEvent : UnityEvent<float> { }
}
