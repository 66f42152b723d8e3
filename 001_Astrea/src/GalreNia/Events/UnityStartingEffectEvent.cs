/*
 * Serializable UnityEvent taking a StartingEffect, so responses are wired in the Inspector.
 */
using Astrea;
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityStartingEffectEvent : UnityEvent<StartingEffect> { }
}
