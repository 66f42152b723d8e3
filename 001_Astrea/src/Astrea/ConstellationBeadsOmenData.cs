/*
 * Installs one callback in OrionOmensHandler's single ConstellationBeadsOmenAction slot. The
 * callback drives blink and trigger feedback off the counter, activates the omen and refreshes its
 * counter display, and removal clears the slot. Unless the counter is kept between battles, the
 * instance also goes on the end-of-battle restart list.
 */
using System.Collections.Generic;
using UnityEngine;
using Astrea;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ConstellationBeadsOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/ConstellationBeadsOmenData")]
    public class ConstellationBeadsOmenData : OmenData
    {
        OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;

            // Assigned, not added, so a later Initialize replaces this callback. The checks run
            // before ActivateOmen and so see the count from before this activation: with
            // TriggerAmount 3, counter 1 starts blinking, and counter 2 stops it and plays the
            // feedback.
            ReferenceSingleton<OrionOmensHandler>.Instance.ConstellationBeadsOmenAction = () =>
            {
                if (counter == TriggerAmount - 2)
                {
                    omenInstance.PlayBlinkingFeedback();
                }
                else if(counter == TriggerAmount - 1)
                {
                    omenInstance.StopBlinkingFeedback();
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                }

                ActivateOmen();

                omenInstance.UpdateOmenCounter();
            };

            if(!KeepOmenCounterBetweenBattles)
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Add(omenInstance);
            }
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<OrionOmensHandler>.Instance.ConstellationBeadsOmenAction = null;

            if (!KeepOmenCounterBetweenBattles)
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Remove(omenInstance);
            }
        }
    }
}
