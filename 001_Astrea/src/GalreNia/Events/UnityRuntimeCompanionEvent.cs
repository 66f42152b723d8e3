/*
 * Serializable UnityEvent taking a RuntimeCompanion, so responses are wired in the Inspector.
 */
using Astrea;
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityRuntimeCompanionEvent : UnityEvent<RuntimeCompanion> { }
}
