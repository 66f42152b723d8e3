/*
 * Serializable UnityEvent taking an Astrea.BattleActions.Rune, wired in the Inspector.
 */
using System;
using UnityEngine.Events;
using Astrea.BattleActions;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityRuneEvent : UnityEvent<Astrea.BattleActions.Rune> { }
}
