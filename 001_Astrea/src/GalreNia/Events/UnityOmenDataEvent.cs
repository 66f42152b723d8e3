/*
 * Serializable UnityEvent taking an OmenData, so responses are wired in the Inspector.
 */
using Astrea;
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityOmenDataEvent : UnityEvent<OmenData> { }
}
