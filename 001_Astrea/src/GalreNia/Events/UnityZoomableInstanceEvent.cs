/*
 * Serializable UnityEvent taking a ZoomableInstance, so responses are wired in the Inspector.
 */
using Astrea;
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityZoomableInstanceEvent : UnityEvent<ZoomableInstance> { }
}
