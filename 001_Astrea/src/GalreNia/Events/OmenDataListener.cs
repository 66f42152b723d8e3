/*
 * Component that ties an OmenDataEvent asset to a UnityOmenDataEvent response.
 */
using Astrea;

namespace GalreNia.Events
{
    public class OmenDataListener : GameEventListener<OmenData, OmenDataEvent, UnityOmenDataEvent> { }
}
