/*
 * Base class for omens that react to player dice conversion. Initialize asks the subclass for its
 * callback, stores it and adds it to the MoonieOmensHandler convert list. OmenRemoved takes that
 * stored reference back out.
 */
using System;
using System.Collections.Generic;

namespace Astrea
{
    public abstract class ConvertOmenData : OmenData
    {
        /// <summary>
        /// Stored so that removal targets the exact delegate that was added, because a newly built
        /// lambda would not match it.
        /// </summary>
        private Action<List<DiceInstance>> omenAction;

        protected abstract Action<List<DiceInstance>> InitializeOmenAction(OmenInstance omenInstance);

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = InitializeOmenAction(omenInstance);

            ReferenceSingleton<MoonieOmensHandler>.Instance.OnPlayerConvertOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MoonieOmensHandler>.Instance.OnPlayerConvertOmenActions.Remove(omenAction);
        }
    }
}
