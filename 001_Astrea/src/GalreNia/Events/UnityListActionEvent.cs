/*
 * Serializable UnityEvent taking a list of Action, wired in the Inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityListActionEvent : UnityEvent<List<Action>> { }
}
