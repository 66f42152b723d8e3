using System;
using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Forwards Action values from an ActionEvent asset to responses set in the inspector.
    /// </summary>
    public class ActionListener : GameEventListener<Action, ActionEvent, UnityActionEvent>
    {
        // Inherits everything from base class.
    }
}
