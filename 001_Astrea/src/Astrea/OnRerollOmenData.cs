/*
 * Provides an abstract base for omens that react to a player reroll. A subclass builds the
 * callback, which receives the list of rerolled dice. Initialize stores and registers that
 * callback, and OmenRemoved unregisters the stored delegate.
 */
using UnityEngine;

namespace Astrea
{
    public abstract class OnRerollOmenData : OmenData
    {
        private System.Action<System.Collections.Generic.List<DiceInstance>> omenAction;

        /// <summary>
        /// Called once per Initialize; the returned delegate is kept so that removal matches it.
        /// </summary>
        protected abstract System.Action<System.Collections.Generic.List<DiceInstance>> InitializeOmenAction(OmenInstance omenInstance);


        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = InitializeOmenAction(omenInstance);
            ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerRerollOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerRerollOmenActions.Remove(omenAction);
        }
    }
}
