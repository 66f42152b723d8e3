/*
 * Event asset, created from the Game Events menu, carrying a float.
 */
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New Float Event", menuName = "Game Events/Float Event")]
    public class FloatEvent : GameEvent<float> { }
}
