/*
 * Gives an omen with no game effect of its own a feedback hook. Initialize stores a callback on
 * SothisOmensHandler that only plays this instance's feedback, and OmenRemoved clears it.
 */
using UnityEngine;
using GalreNia;
using System;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EtherealPlumeOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/EtherealPlumeOmenData")]
    public class EtherealPlumeOmenData : OmenData
    {
        /// <summary>
        /// Protected, so subclasses can reach the stored callback.
        /// </summary>
        protected Action omenAction;

        public override void Initialize(OmenInstance omenInstance)
        { // normal omen where nothing happens; need to activate a feedback thou
            omenAction = () =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };

            ReferenceSingleton<SothisOmensHandler>.Instance.EtherealPlumeOmenAction = omenAction;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.EtherealPlumeOmenAction = null;
        }
    }
}
