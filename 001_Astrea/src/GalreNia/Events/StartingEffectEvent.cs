/*
 * Event asset, created from the Game Events menu, carrying a StartingEffect payload.
 */
using UnityEngine;
using Astrea;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New Starting Effect Event", menuName = "Game Events/StartingEffect Event")]
    public class StartingEffectEvent : GameEvent<StartingEffect> { }
}
