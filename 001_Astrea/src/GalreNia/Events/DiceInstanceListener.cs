/*
 * Component that ties a DiceInstanceEvent asset to a UnityDiceInstanceEvent response.
 */
using Astrea;

namespace GalreNia.Events
{
    public class DiceInstanceListener : GameEventListener<DiceInstance, DiceInstanceEvent, UnityDiceInstanceEvent> { }
}
