/*
 * Serializable UnityEvent taking an Action, so responses can be wired in the Inspector.
 */
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityActionEvent : UnityEvent<Action> { }
}
