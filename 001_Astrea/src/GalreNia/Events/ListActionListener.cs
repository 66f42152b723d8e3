using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Forwards each raised List of Action to responses set in the inspector.
    /// </summary>
    public class ListActionListener : GameEventListener<List<Action>, ListActionEvent, UnityListActionEvent>
    {
        // Inherits everything from base class.
    }
}
