using Astrea;
using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Forwards RuntimeCompanion values to responses set in the inspector.
    /// </summary>
    public class RuntimeCompanionListener : GameEventListener<RuntimeCompanion, RuntimeCompanionEvent, UnityRuntimeCompanionEvent>
    {
        // Inherits everything from base class.
    }
}
