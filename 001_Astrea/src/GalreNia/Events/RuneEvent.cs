/*
 * Event asset, creatable from the asset menu, whose raised payload is a Rune.
 */
using UnityEngine;
using Astrea;
using Astrea.BattleActions;

namespace GalreNia.Events
{
    [CreateAssetMenu(
        fileName = "New Rune Event",
        menuName = "Game Events/Rune Event")]
    public class RuneEvent : GameEvent<Rune>
    {

    }
}
