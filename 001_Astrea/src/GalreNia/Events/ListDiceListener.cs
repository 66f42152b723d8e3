/*
 * Component that ties a ListDiceEvent asset to a UnityListDiceEvent response.
 */
using Astrea;
using System.Collections.Generic;

namespace GalreNia.Events
{
    public class ListDiceListener : GameEventListener<List<Dice>, ListDiceEvent, UnityListDiceEvent> { }
}
