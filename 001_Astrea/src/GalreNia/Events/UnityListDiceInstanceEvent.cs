/*
 * Serializable UnityEvent taking a list of DiceInstance, wired in the Inspector.
 */
using Astrea;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityListDiceInstanceEvent : UnityEvent<List<DiceInstance>> { }
}
