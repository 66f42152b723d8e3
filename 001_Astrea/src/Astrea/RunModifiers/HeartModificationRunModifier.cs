/*
 * Base for heart-changing modifiers: Initialize registers the asset as the manager's heart
 * modification modifier, and it exposes a broken shrine clearing reward for other code.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea.RunModifiers
{
    public class HeartModificationRunModifier : RunModifier
    {
        [Header("Specifics")]
        [SerializeField] IntEvent OnModifyMaxHearts;
        [SerializeField] ShrineClearingReward brokenShrineClearingReward;
        public ShrineClearingReward BrokenShrineClearingReward => brokenShrineClearingReward;

        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.HeartModificationRunModifier = this;
        }
    }
}
