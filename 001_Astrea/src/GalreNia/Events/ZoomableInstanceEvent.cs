/*
 * Event asset, created from the Game Events menu, carrying a ZoomableInstance payload.
 */
using Astrea;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New ZoomableInstance Event", menuName = "Game Events/ZoomableInstance Event")]
    public class ZoomableInstanceEvent : GameEvent<ZoomableInstance> { }
}
