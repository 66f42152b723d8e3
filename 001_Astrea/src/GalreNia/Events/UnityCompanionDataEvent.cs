/*
 * Serializable UnityEvent taking a CompanionData, so responses are wired in the Inspector.
 */
using Astrea;
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityCompanionDataEvent : UnityEvent<CompanionData> { }
}
