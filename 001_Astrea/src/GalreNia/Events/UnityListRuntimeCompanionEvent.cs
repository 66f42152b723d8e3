/*
 * Serializable UnityEvent taking a list of RuntimeCompanion, wired in the Inspector.
 */
using Astrea;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityListRuntimeCompanionEvent : UnityEvent<List<RuntimeCompanion>> { }
}
