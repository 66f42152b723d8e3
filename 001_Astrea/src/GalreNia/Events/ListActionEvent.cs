/*
 * Event asset, created from the Game Events menu, carrying a list of Action callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName = "New ListAction Event", menuName = "Game Events/List Action Event")]
    public class ListActionEvent : GameEvent<List<Action>> { }
}
