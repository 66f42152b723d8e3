/*
 * Payload-free event asset whose parameterless Raise sends a new Void value to listeners.
 */
using UnityEngine;


namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New Void Event", menuName = "Game Events/Void Event")]
    public class VoidEvent : GameEvent<Void>
    {
        public void Raise()
        {
            Raise(new Void());
        }
    }
}
