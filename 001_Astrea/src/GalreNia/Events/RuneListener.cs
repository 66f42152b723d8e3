/*
 * Component that ties a RuneEvent asset to a UnityRuneEvent response.
 */
using Astrea.BattleActions;

namespace GalreNia.Events
{
    public class RuneListener : GameEventListener<Astrea.BattleActions.Rune, RuneEvent, UnityRuneEvent> { }
}
