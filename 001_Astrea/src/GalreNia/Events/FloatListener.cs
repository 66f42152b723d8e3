using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Forwards float values from a FloatEvent to responses set in the inspector.
    /// </summary>
    public class FloatListener : GameEventListener<float, FloatEvent, UnityFloatEvent>
    {
        // Inherits everything from base class.
    }
}
