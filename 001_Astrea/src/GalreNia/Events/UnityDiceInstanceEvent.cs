/*
 * Serializable UnityEvent taking a DiceInstance, so responses are wired in the Inspector.
 */
using Astrea;
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityDiceInstanceEvent : UnityEvent<DiceInstance> { }
}
