/*
 * Serializable UnityEvent taking a list of OmenData, wired in the Inspector.
 */
using Astrea;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityListOmenDataEvent : UnityEvent<List<OmenData>>
    {
        
    }
}
