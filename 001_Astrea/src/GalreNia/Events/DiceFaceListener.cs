/*
 * Component that ties a DiceFaceEvent asset to a UnityDiceFaceEvent response.
 */
using Astrea;

namespace GalreNia.Events
{
    public class DiceFaceListener : GameEventListener<DiceFace, DiceFaceEvent, UnityDiceFaceEvent> { }
}
