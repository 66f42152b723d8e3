using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Forwards GameObject values from a GameObjectEvent to responses set in the inspector.
    /// </summary>
    public class GameObjectListener : GameEventListener<GameObject, GameObjectEvent, UnityGameObjectEvent>
    {
        // Inherits everything from base class.
    }
}
