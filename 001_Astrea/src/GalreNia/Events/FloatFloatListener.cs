using UnityEngine;


namespace GalreNia.Events
{
    /// <summary>
    /// Two-value listener that forwards float pairs from a FloatFloatEvent.
    /// </summary>
    public class FloatFloatListener : GameEventListenerTwoParams<float, float, FloatFloatEvent, UnityFloatFloatEvent>
    {
        // Inherits everything from base class.
    }
}
