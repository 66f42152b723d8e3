/*
 * Event asset, created from the Game Events menu, carrying two floats.
 */
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New FloatFloat Event", menuName = "Game Events/FloatFloat Event")]
    public class FloatFloatEvent : GameEventTwoParams<float, float> { }
}
