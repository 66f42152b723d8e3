/*
 * Event asset, created from the Game Events menu, carrying a list of CorruptedAnimalData entries
 * for listeners.
 */
using Astrea;
using System.Collections.Generic;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New ListCorruptedAnimalData Event", menuName = "Game Events/ListCorruptedAnimalData Event")]
    public class ListCorruptedAnimalDataEvent : GameEvent<List<CorruptedAnimalData>> { }
}
