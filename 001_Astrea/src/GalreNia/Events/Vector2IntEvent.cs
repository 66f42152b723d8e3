/*
 * Event asset, created from the Game Events menu, carrying a Vector2Int.
 */
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New Vector2Int Event", menuName = "Game Events/Vector2Int Event")]
    public class Vector2IntEvent : GameEvent<Vector2Int> { }
}
