using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Forwards string values from a StringEvent to responses set in the inspector.
    /// </summary>
    public class StringListener : GameEventListener<string, StringEvent, UnityStringEvent>
    {
        // Inherits everything from base class.
    }
}
