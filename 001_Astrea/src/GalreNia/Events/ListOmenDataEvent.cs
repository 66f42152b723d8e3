/*
 * Event asset, created from the Game Events menu, carrying a list of OmenData entries.
 */
using Astrea;
using System.Collections.Generic;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New ListOmenData Event", menuName = "Game Events/ListOmenData Event")]
    public class ListOmenDataEvent : GameEvent<List<OmenData>>
    {
        
    }
}
