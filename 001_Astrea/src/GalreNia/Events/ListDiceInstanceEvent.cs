/*
 * Event asset, created from the Game Events menu, carrying a list of DiceInstance entries.
 */
using Astrea;
using System.Collections.Generic;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New ListDiceInstance Event", menuName = "Game Events/ListDiceInstance Event")]
    public class ListDiceInstanceEvent : GameEvent<List<DiceInstance>> { }
}
