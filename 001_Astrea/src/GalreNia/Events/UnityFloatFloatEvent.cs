/*
 * Serializable UnityEvent taking two floats, so responses are wired in the Inspector.
 */
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityFloatFloatEvent : UnityEvent<float, float>
    { }
}
