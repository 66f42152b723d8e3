/*
 * Event asset, created from the Game Events menu, carrying a RuntimeCompanion payload.
 */
using Astrea;
using UnityEngine;


namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New RuntimeCompanion Event", menuName = "Game Events/RuntimeCompanion Event")]
    public class RuntimeCompanionEvent : GameEvent<RuntimeCompanion> { }
}
