using Astrea;
using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Forwards ZoomableInstance values to responses set in the inspector.
    /// </summary>
    public class ZoomableInstanceListener : GameEventListener<ZoomableInstance, ZoomableInstanceEvent, UnityZoomableInstanceEvent>
    {
        // Inherits everything from base class.
    }
}
