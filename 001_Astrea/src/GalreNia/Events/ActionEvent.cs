/*
 * Event asset, creatable from the asset menu, whose raised payload is an Action delegate.
 */
using UnityEngine;
using System;

namespace GalreNia.Events
{
    [CreateAssetMenu(
        fileName = "New Action Event",
        menuName = "Game Events/Action Event")]
    public class ActionEvent : GameEvent<Action>
    {

    }
}
