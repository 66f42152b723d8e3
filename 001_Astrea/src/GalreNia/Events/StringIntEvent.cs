/*
 * Event asset, created from the Game Events menu, carrying a string and an int.
 */
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New StringInt Event", menuName = "Game Events/StringInt Event")]
    public class StringIntEvent : GameEventTwoParams<string, int> { }
}
