/*
 * Event asset, created from the Game Events menu, carrying an OmenData payload.
 */
using UnityEngine;
using Astrea;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New OmenData Event", menuName = "Game Events/OmenData Event")]
    public class OmenDataEvent : GameEvent<OmenData> { }
}
