/*
 * Component that ties a ListDiceInstanceEvent asset to a UnityListDiceInstanceEvent response,
 * passing the list on to the response.
 */
using Astrea;
using System.Collections.Generic;
using UnityEngine;

namespace GalreNia.Events
{
    public class ListDiceInstanceListener : GameEventListener<List<DiceInstance>, ListDiceInstanceEvent, UnityListDiceInstanceEvent>
    {
        // Inherits everything from base class.
    }
}
