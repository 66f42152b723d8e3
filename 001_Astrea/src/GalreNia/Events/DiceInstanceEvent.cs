/*
 * Event asset, created from the Game Events menu, carrying a DiceInstance payload.
 */
using Astrea;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New DiceInstance Event", menuName = "Game Events/DiceInstance Event")]
    public class DiceInstanceEvent : GameEvent<DiceInstance> { }
}
