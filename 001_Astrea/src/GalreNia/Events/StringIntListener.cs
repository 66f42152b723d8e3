using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Two-value listener that forwards a string and an int together.
    /// </summary>
    public class StringIntListener : GameEventListenerTwoParams<string, int, StringIntEvent, UnityStringIntEvent>
    {
        // Inherits everything from base class.
    }
}
