/*
 * Component that ties a ListCorruptedAnimalDataEvent asset to a UnityListCorruptedAnimalDataEvent
 * response.
 */
using Astrea;
using System.Collections.Generic;

namespace GalreNia.Events
{
    public class ListCorruptedAnimalDataListener : GameEventListener<List<CorruptedAnimalData>, ListCorruptedAnimalDataEvent, UnityListCorruptedAnimalDataEvent> { }
}
