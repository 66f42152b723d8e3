using System;
using UnityEngine;
using UnityEngine.Events;


namespace GalreNia.Events
{
    /// <summary>
    /// Forwards data-less VoidEvent signals to responses set in the inspector.
    /// </summary>
    public class VoidListener : GameEventListener<Void, VoidEvent, UnityVoidEvent>
    {
        // Inherits everything from base class.
    }
}
