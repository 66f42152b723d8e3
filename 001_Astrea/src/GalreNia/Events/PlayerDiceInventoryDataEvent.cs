/*
 * Event asset, created from the Game Events menu, carrying a PlayerDiceInventoryData payload for
 * listeners.
 */
using Astrea;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New PlayerDiceInventoryData Event", menuName = "Game Events/PlayerDiceInventoryData Event")]
    public class PlayerDiceInventoryDataEvent : GameEvent<PlayerDiceInventoryData> { }
}
