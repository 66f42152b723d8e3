using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Forwards bool values from a BoolEvent to responses set in the inspector.
    /// </summary>
    public class BoolListener : GameEventListener<bool, BoolEvent, UnityBoolEvent>
    {
        // Inherits everything from base class.
    }
}
