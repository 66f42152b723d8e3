using Astrea;
using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Forwards CompanionData from a CompanionDataEvent to responses set in the inspector.
    /// </summary>
    public class CompanionDataListener : GameEventListener<CompanionData, CompanionDataEvent, UnityCompanionDataEvent>
    {
        // Inherits everything from base class.
    }
}
