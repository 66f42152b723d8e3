/*
 * Serializable UnityEvent taking a PlayerDiceInventoryData, so responses are Inspector-wired.
 */
using Astrea;
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityPlayerDiceInventoryDataEvent : UnityEvent<PlayerDiceInventoryData> { }
}
