/*
 * Component that ties a ListRuntimeCompanionEvent asset to a UnityListRuntimeCompanionEvent
 * response.
 */
using Astrea;
using System.Collections.Generic;
using UnityEngine;

namespace GalreNia.Events
{
    public class ListRuntimeCompanionListener : GameEventListener<List<RuntimeCompanion>, ListRuntimeCompanionEvent, UnityListRuntimeCompanionEvent> { }
}
