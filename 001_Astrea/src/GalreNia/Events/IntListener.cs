using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Forwards int values from an IntEvent to responses set in the inspector.
    /// </summary>
    public class IntListener : GameEventListener<int, IntEvent, UnityIntEvent>
    {
        // Inherits everything from base class.
    }
}
