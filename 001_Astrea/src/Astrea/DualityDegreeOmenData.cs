/*
 * A convert omen that advances its counter once per converted die and switches itself off for the
 * turn when the counter reaches zero. Initialize runs the base setup and then adds the instance to
 * RestartStartTurnOmens. OmenRemoved undoes both in the same order. The delegate built in
 * InitializeOmenAction skips all work once AlreadyUsed is set.
 */
using System;
using System.Collections.Generic;
using GalreNia;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Moonie/DualityDegreeOmenData", fileName = "DualityDegreeOmenData")]
    public class DualityDegreeOmenData : ConvertOmenData
    {
        /// <summary>
        /// Kept so OmenRemoved can remove the same instance that Initialize added to
        /// RestartStartTurnOmens.
        /// </summary>
        [NonSerialized]
        private OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);

            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Add(omenInstance);

            this.omenInstance = omenInstance;
        }
        

        protected override Action<List<DiceInstance>> InitializeOmenAction(OmenInstance omenInstance)
        {
            return (diceInstances) =>
            {
                if(AlreadyUsed)
                {
                    return;
                }
                
                // The count is taken before the delay, so changes to the list during those frames
                // do not change how many activations happen.
                var diceConvertedAmount = diceInstances.Count;

                // Work is deferred by 10 frames through the coroutine handler.
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 10, () =>
                {
                    // Stops at the first activation that leaves counter at 0, so extra converted
                    // dice are ignored. The omen is then marked used, its counter is hidden and
                    // its feedback plays once.
                    for(var i = 0; i < diceConvertedAmount; i++)
                    {
                        ActivateOmen();
                        
                        if (counter == 0)
                        {
                            ToggleAlreadyUsed(true);
                            omenInstance.ToggleOmenCounter(false);
                            omenInstance.EnqueueOmenFeedbackAndPlay();
                            break;
                        }
                    } 
                    // The counter display is refreshed only while the omen is still available,
                    // because it was hidden when it ran out.
                    if (!AlreadyUsed)
                    {
                        omenInstance.UpdateOmenCounter();
                    }
                });  
            };
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Remove(omenInstance);
        }

    }
}
