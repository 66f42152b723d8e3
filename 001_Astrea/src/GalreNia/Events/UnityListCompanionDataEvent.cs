/*
 * Serializable UnityEvent taking a list of CompanionData, wired in the Inspector.
 */
using Astrea;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityListCompanionDataEvent : UnityEvent<List<CompanionData>> { }
}
