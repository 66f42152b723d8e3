/*
 * Event asset, created from the Game Events menu, carrying a list of CompanionData entries.
 */
using Astrea;
using System.Collections.Generic;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New ListCompanionData Event", menuName = "Game Events/ListCompanionData Event")]
    public class ListCompanionDataEvent : GameEvent<List<CompanionData>> { }
}
