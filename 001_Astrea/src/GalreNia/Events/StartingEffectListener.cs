/*
 * Component that ties a StartingEffectEvent asset to a UnityStartingEffectEvent response.
 */
using Astrea;

namespace GalreNia.Events
{
    public class StartingEffectListener : GameEventListener<StartingEffect, StartingEffectEvent, UnityStartingEffectEvent> { }
}
