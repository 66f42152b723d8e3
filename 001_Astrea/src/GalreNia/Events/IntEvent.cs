/*
 * Event asset, created from the Game Events menu, carrying an int.
 */
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New Int Event", menuName = "Game Events/Int Event")]
    public class IntEvent : GameEvent<int> { }
}
