/*
 * Component that ties a ListOmenDataEvent asset to a UnityListOmenDataEvent response.
 */
using Astrea;
using System.Collections.Generic;

namespace GalreNia.Events
{
    public class ListOmenDataListener : GameEventListener<List<OmenData>, ListOmenDataEvent, UnityListOmenDataEvent>
    {
        
    }
}
