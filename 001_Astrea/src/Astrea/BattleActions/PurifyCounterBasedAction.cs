/*
 * Gives purify subclasses a playerRunData shortcut, read from the AssetsReference singleton on
 * each access.
 */
namespace Astrea.BattleActions
{
    using NaughtyAttributes;
    using UnityEngine;

    public class PurifyCounterBasedAction : PurifyCorruptWithMultiplierActions
    {
        protected PlayerRunData playerRunData { get => ReferenceSingleton<AssetsReference>.Instance.PlayerRunData; }
    }
}
