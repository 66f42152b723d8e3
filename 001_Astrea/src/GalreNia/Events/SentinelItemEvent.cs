/*
 * Pairs a SentinelItem event asset with a listener component typed on that event and on a
 * UnityEvent<SentinelItem> subclass.
 */
using UnityEngine;
using UnityEngine.Events;
using Astrea;
namespace GalreNia.Events
{
    [CreateAssetMenu(
    fileName = "New SentinelItem Event",
    menuName = "Game Events/SentinelItem Event")]
    public class SentinelItemEvent : GameEvent<SentinelItem>{
    }

    public class SentinelItemListener : GameEventListener<SentinelItem,SentinelItemEvent, UnitySentinelItemEvent>{}

    /// <summary>
    /// A non-generic subclass, so Unity can serialize it as an inspector field.
    /// </summary>
    [System.Serializable]
    public class UnitySentinelItemEvent : UnityEvent<SentinelItem>{}
}
