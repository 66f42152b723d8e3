/*
 * Counts purify toward a trigger threshold and fires the omen's action when the count reaches it,
 * blinking one step before. Initialize builds a single counting delegate and assigns it to the one
 * AncientHelmOmenAction slot on CellariusOmensHandler, replacing whatever was there. OmenRemoved
 * clears that slot. The description puts the threshold and the lowercased action text into the
 * localized template, then may append the kept-between-battles note.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Cellarius/AncientHelmOmenData", fileName = "AncientHelmOmenData")]
    public class AncientHelmOmenData : OmenData
    {
        protected Action<int> omenAction;

        [NonSerialized]
        private OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;
            
            omenAction = (purifyAmount) =>
            {
                // counter is shared state from the base class, so purify keeps adding up across
                // calls until a trigger resets it.
                counter += purifyAmount;

                // Blinking starts only when the count lands exactly on one below the threshold.
                // With TriggerAmount 5, going from 3 to 4 blinks, but a jump from 3 to 6 skips the
                // blink and fires at once.
                if(counter == TriggerAmount - 1)
                {
                    omenInstance.PlayBlinkingFeedback();
                }
                else if(counter >= TriggerAmount)
                {
                    // Any excess above the threshold is discarded: with TriggerAmount 5 and
                    // counter 3, a purify of 4 gives 7, the omen fires once, and counter goes back
                    // to 0.
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    omenInstance.StopBlinkingFeedback();
                    ActivateOmenWithoutCounter();
                    counter = 0;
                }
                else if(counter >= TriggerAmount)
                {
                    omenInstance.StopBlinkingFeedback();
                    counter = 0;
                }
                // Runs on every call, so the displayed counter always matches the value after this
                // call.
                omenInstance.UpdateOmenCounter();
            };

            ReferenceSingleton<CellariusOmensHandler>.Instance.AncientHelmOmenAction = omenAction;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<CellariusOmensHandler>.Instance.AncientHelmOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // RemoveLast drops the action text's final character so it fits inside the template
            // sentence.
            var description = Smart.Format(GetOmenRawLocalizedDescription(), TriggerAmount, BattleAction.GetActionDescription(ActionValue).LowercaseFirst().RemoveLast());
        
            return CheckAppendCounterKeptBetweenBattlesDescription(description);
        }
    }
}
