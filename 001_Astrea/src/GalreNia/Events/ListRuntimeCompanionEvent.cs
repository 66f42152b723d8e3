/*
 * Event asset, created from the Game Events menu, carrying a list of RuntimeCompanion entries for
 * listeners.
 */
using Astrea;
using System.Collections.Generic;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New ListRuntimeCompanion Event", menuName = "Game Events/ListRuntimeCompanion Event")]
    public class ListRuntimeCompanionEvent : GameEvent<List<RuntimeCompanion>> { }
}
