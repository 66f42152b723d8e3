using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Forwards Vector2Int values to responses set in the inspector.
    /// </summary>
    public class Vector2IntListener : GameEventListener<Vector2Int, Vector2IntEvent, UnityVector2IntEvent>
    {
        // Inherits everything from base class.
    }
}
