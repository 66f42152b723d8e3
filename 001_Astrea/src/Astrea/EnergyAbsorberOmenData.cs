/*
 * Counter-driven omen. Initialize registers the instance for restart at start of turn and at end
 * of battle, then installs an action in the Hevelius handler. Each call compares the counter to
 * TriggerAmount, blinking one step early and, on the final step, marking the omen used and
 * disabling its display. It then activates the omen and, while the omen is unused, refreshes the
 * counter. OmenRemoved undoes all three registrations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EnergyAbsorberOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/EnergyAbsorber Omen Data")]
    public class EnergyAbsorberOmenData : OmenData
    {
        [NonSerialized] private OmenInstance omenInstance = default;
        [NonSerialized] protected Action omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Add(omenInstance);
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Add(omenInstance);
            this.omenInstance = omenInstance;

            omenAction = new Action(() =>
            {
                // Once used, further calls do nothing until AlreadyUsed is reset.
                if (AlreadyUsed)
                {
                    return;
                }
                // With TriggerAmount 5, counter 3 blinks and counter 4 is the final trigger; the
                // counter is not incremented in this method.
                bool reachedBlinkTriggerAmount = TriggerAmount - 2 == counter;
                bool reachedFinalTriggerAmount = TriggerAmount - 1 == counter;
                if (reachedBlinkTriggerAmount)
                {
                    omenInstance.PlayBlinkingFeedback();
                }
                else if (reachedFinalTriggerAmount)
                {
                    ToggleAlreadyUsed(true);

                    // Visual feedback
                    omenInstance.ToggleOmenCounter(false);
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    omenInstance.StopBlinkingFeedback();
                    omenInstance.DisableOmen();
                }
                // Runs on every unused call, including the final one.
                ActivateOmen();
                // After the final trigger the counter is hidden, so it is not updated.
                if (!AlreadyUsed)
                {
                    omenInstance.UpdateOmenCounter();
                }
            });
            ReferenceSingleton<HeveliusOmensHandler>.Instance.EnergyAbsorberOmenAction = omenAction;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Remove(omenInstance);
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Remove(omenInstance);
            ReferenceSingleton<HeveliusOmensHandler>.Instance.EnergyAbsorberOmenAction = null;
        }
    }
}
