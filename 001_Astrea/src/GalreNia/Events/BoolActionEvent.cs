/*
 * Event asset that carries two payloads at once, a bool and an Action, through GameEventTwoParams.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace GalreNia.Events
{
    [CreateAssetMenu(
        fileName = "New BoolAction Event",
        menuName = "Game Events/BoolAction Event")]
    public class BoolActionEvent : GameEventTwoParams<bool,Action>
    {

    }
}
