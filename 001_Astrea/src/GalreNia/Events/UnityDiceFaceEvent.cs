/*
 * Serializable UnityEvent taking a DiceFace, so responses can be wired in the Inspector.
 */
using Astrea;
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityDiceFaceEvent : UnityEvent<DiceFace> { }
}
