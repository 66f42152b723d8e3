/*
 * Event asset, created from the Game Events menu, carrying a list of Dice.
 */
using UnityEngine;
using Astrea;
using System.Collections.Generic;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New ListDice Event", menuName = "Game Events/ListDice Event")]
    public class ListDiceEvent : GameEvent<List<Dice>> { }
}
