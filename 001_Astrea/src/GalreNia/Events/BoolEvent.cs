/*
 * Event asset with a bool payload; the two Button methods let the inspector raise true or false by
 * hand.
 */
using UnityEngine;
using NaughtyAttributes;
namespace GalreNia.Events
{
    [CreateAssetMenu(
        fileName = "New Bool Event",
        menuName = "Game Events/Bool Event")]
    public class BoolEvent : GameEvent<bool>
    {
        [Button]
        private void RaiseTrue() { Raise(true); }
        [Button]
        private void RaiseFalse() { Raise(false); }

    }
}
