using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Forwards Color values from a ColorEvent to responses set in the inspector.
    /// </summary>
    public class ColorListener : GameEventListener<Color, ColorEvent, UnityColorEvent>
    {
        // Inherits everything from base class.
    }
}
