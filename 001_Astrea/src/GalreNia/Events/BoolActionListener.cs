using System;
using UnityEngine;


namespace GalreNia.Events
{
    /// <summary>
    /// Two-value listener that forwards a bool and an Action together.
    /// </summary>
    public class BoolActionListener : GameEventListenerTwoParams<bool, Action, BoolActionEvent, UnityBoolActionEvent>
    {
        // Inherits everything from base class.
    }
}
