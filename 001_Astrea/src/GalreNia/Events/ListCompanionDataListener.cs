/*
 * Component that ties a ListCompanionDataEvent asset to a UnityListCompanionDataEvent response,
 * passing the list on to the response.
 */
using Astrea;
using System.Collections.Generic;
using UnityEngine;

namespace GalreNia.Events
{
    public class ListCompanionDataListener : GameEventListener<List<CompanionData>, ListCompanionDataEvent, UnityListCompanionDataEvent>
    {
        // Inherits everything from base class.
    }
}
