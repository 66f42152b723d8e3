/*
 * Event asset, created from the Game Events menu, carrying a DiceFace payload.
 */
using UnityEngine;
using Astrea;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New DiceFace Event", menuName = "Game Events/DiceFace Event")]
    public class DiceFaceEvent : GameEvent<DiceFace> { }
}
