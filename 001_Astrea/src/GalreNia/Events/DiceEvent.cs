/*
 * Event asset, created from the Game Events menu, carrying a Dice payload.
 */
using UnityEngine;
using Astrea;


namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New Dice Event", menuName = "Game Events/Dice Event")]
    public class DiceEvent : GameEvent<Dice> { }
}
