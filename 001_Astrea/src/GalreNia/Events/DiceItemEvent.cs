/*
 * Pairs a DiceItem event asset with a listener component typed on that event and on a
 * UnityEvent<DiceItem> subclass.
 */
using UnityEngine;
using UnityEngine.Events;
using Astrea;
namespace GalreNia.Events
{
    [CreateAssetMenu(
    fileName = "New DiceItem Event",
    menuName = "Game Events/DiceItem Event")]
    public class DiceItemEvent : GameEvent<DiceItem>{
    }
    public class DiceItemListener : GameEventListener<DiceItem,DiceItemEvent, UnityDiceItemEvent>{}

    /// <summary>
    /// A non-generic subclass, so Unity can serialize it in the inspector.
    /// </summary>
    [System.Serializable]
    public class UnityDiceItemEvent : UnityEvent<DiceItem>{}
}
