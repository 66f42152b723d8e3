/*
 * Serializable UnityEvent taking a list of CorruptedAnimalData, so responses are Inspector-wired.
 */
using Astrea;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityListCorruptedAnimalDataEvent : UnityEvent<List<CorruptedAnimalData>> { }
}
