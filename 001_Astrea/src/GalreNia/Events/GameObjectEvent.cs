/*
 * Event asset, created from the Game Events menu, carrying a GameObject.
 */
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New GameObject Event", menuName = "Game Events/GameObject Event")]
    public class GameObjectEvent : GameEvent<GameObject> { }
}
