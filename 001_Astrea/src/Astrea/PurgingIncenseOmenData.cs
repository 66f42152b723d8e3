/*
 * Specific-tier omen whose effect is purging. It stores the omen instance and replaces the die
 * callback with one that checks only the tier and holds back plays whose current action is a
 * PurgeAction. It also overrides ActivateOmen with its own counter, which calls
 * BattleHandler.PurgingIncenseActivated and disposes the current die when it fires. The
 * description uses the raw localized text.
 */
using System;
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PurgingIncenseOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/PurgingIncenseOmenData")]
    public class PurgingIncenseOmenData : OnSpecificDiceTierOmenData
    {
        /// <summary>
        /// Assigned before base.Initialize so that ActivateOmen has an instance for feedback and
        /// counter updates.
        /// </summary>
        private OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;

            base.Initialize(omenInstance);
        }

        public override void ActivateOmen(GameObject target = null)
        {
            if (EnableOmenCounter)
            {
                // The counter counts activations and fires when it reaches TriggerAmount, then
                // resets to 0. With TriggerAmount 3 the steps are 0 to 1, 1 to 2, then 2 to 3,
                // which fires and resets to 0.
                counter++;

                if (counter >= TriggerAmount)
                {
                    counter = 0;

                    ReferenceSingleton<BattleHandler>.Instance.PurgingIncenseActivated();
                    omenInstance.EnqueueOmenFeedbackAndPlay();

                    (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance)?.DestroyDiceDisposeAction();
                }

                // The shown counter is refreshed on every call, whether or not the omen fired.
                omenInstance.UpdateOmenCounter();
            }
            else
            {
                ReferenceSingleton<BattleHandler>.Instance.PurgingIncenseActivated();

                (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance)?.DestroyDiceDisposeAction();
            }
        }

        public override Action<Dice> GetOmenAction(OmenInstance omenInstance)
        {
            return (Dice dieToCompare) =>
            {
                // Unlike the base callback, this one has no AlreadyUsed, onlyPlayerDice or
                // character-die check.
                if (dieToCompare.DiceTier == diceTier)
                {
                    bool isPurifyAction = false;
                    
                    // A null current action counts as not being a PurgeAction.
                    if (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance != null && ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance.ActionFace.BattleAction is PurgeAction)
                    {
                        isPurifyAction = true;
                    }

                    // With TriggerAmount 3 and a counter of 1, OmenAboutToTrigger holds, so
                    // blinking starts and ActivateOmen moves the counter to 2. The next non-purge
                    // play finds a counter of 2, stops the blink and fires. A purge play at that
                    // point leaves the counter unchanged.
                    if (EnableOmenCounter)
                    {
                        if (OmenTriggered())
                        {
                            if (isPurifyAction == false)
                            {
                                omenInstance.EnqueueOmenFeedbackAndPlay();
                                omenInstance.StopBlinkingFeedback();

                                ActivateOmen(null);
                            }
                        }
                        else if (OmenAboutToTrigger())
                        {
                            omenInstance.PlayBlinkingFeedback();

                            ActivateOmen(null);
                        }
                    }
                    else
                    {
                        // Without a counter, every non-purge play of the tier activates directly.
                        if (isPurifyAction == false)
                        {
                            ActivateOmen(null);
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Uses the raw description unchanged, without lowercasing its first letter.
        /// </summary>
        protected override string GetFirstPartAfterDicerTierPlayerLocalizedDescription()
        {
            return GetOmenRawLocalizedDescription();
        }
    }
}
