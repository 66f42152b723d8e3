/*
 * Component that ties a PlayerDiceInventoryDataEvent asset to a UnityPlayerDiceInventoryDataEvent
 * response.
 */
using Astrea;

namespace GalreNia.Events
{
    public class PlayerDiceInventoryDataListener : GameEventListener<PlayerDiceInventoryData, PlayerDiceInventoryDataEvent, UnityPlayerDiceInventoryDataEvent> { }
}
