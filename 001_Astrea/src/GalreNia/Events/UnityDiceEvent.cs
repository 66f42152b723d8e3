/*
 * Serializable UnityEvent taking a Dice, so responses can be wired in the Inspector.
 */
using Astrea;
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityDiceEvent : UnityEvent<Dice> { }
}
