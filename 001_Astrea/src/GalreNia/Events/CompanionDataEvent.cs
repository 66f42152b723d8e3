/*
 * Event asset, created from the Game Events menu, that carries a CompanionData payload.
 */
using UnityEngine;
using Astrea;


namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New CompanionData Event", menuName = "Game Events/CompanionData Event")]
    public class CompanionDataEvent : GameEvent<CompanionData> { }
}
