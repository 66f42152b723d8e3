/*
 * Serializable UnityEvent taking a bool and an Action, wired in the Inspector.
 */
using System;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityBoolActionEvent : UnityEvent<bool, Action>
    {
    }
}
