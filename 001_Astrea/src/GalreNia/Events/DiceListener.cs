/*
 * Component that ties a DiceEvent asset to a UnityDiceEvent response.
 */
using Astrea;

namespace GalreNia.Events
{
    public class DiceListener : GameEventListener<Dice, DiceEvent, UnityDiceEvent> { }
}
