/*
 * Event asset, created from the Game Events menu, carrying a string.
 */
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New String Event", menuName = "Game Events/String Event")]
    public class StringEvent : GameEvent<string> { }
}
