/*
 * Base for omens that fire at the start of the player's turn, either every turn or once every
 * TriggerAmount turns through the counter. Initialize builds an action that plays feedback and
 * activates the omen after a 0.6-second delayed call. It also registers a check action on the
 * shared handler. For an omen without a counter, or a counted omen that is about to trigger, the
 * check queues that action into a start-of-turn action list. Otherwise it calls ActivateOmen and
 * UpdateOmenCounter right away. Both lists have two variants, chosen by beforeLightShieldRemoval.
 * Omens that reset between battles also add themselves to a restart list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using GalreNia;
using GalreNia.Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnStartOfTurnOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnStartOfTurn Omen Data")]
    public class OnStartOfTurnOmenData : OmenData
    {
        [Header("OnStartOfTurn Omen")]
        [SerializeField] bool resetBetweenBattles;
        /// <summary>
        /// This selects which pair of handler lists (check and action) is used. It must stay the
        /// same until OmenRemoved so that removal targets the same list.
        /// </summary>
        [SerializeField] bool beforeLightShieldRemoval;

        Action omenAction;
        Action omenCheckActivationAction;
        /// <summary>
        /// This is assigned only for resetting omens that are not difficulty-level omens, and it is
        /// cleared again on removal.
        /// </summary>
        protected OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            // Each Initialize restarts the counter at zero, whatever value it held before.
            counter = 0;
            omenAction = EnableOmenCounter
                ? OmenWithCounterAction(omenInstance)
                : OmenNoCounterAction(omenInstance);
            
            if (EnableOmenCounter)
            {
                // An omen is about to trigger when counter equals TriggerAmount - 1. With
                // TriggerAmount 3, counter values 0 and 1 take the direct branch, and at 2 the
                // action with feedback is queued.
                omenCheckActivationAction = () =>
                {
                    if (OmenAboutToTrigger())
                    {
                        if (beforeLightShieldRemoval)
                        {
                            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfTurnOmenBeforeLightShieldRemovalOmenActions.Add(omenAction);
                        }
                        else
                        {
                            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfTurnOmenActions.Add(omenAction);
                        }
                    }
                    else
                    {
                        // On this path ActivateOmen runs immediately, with no omen feedback and no
                        // delay. If the counter update reaches the last step, blinking starts to
                        // show that the next turn triggers.
                        ActivateOmen();
                        // Difficulty-level omens skip the counter update and the blinking feedback
                        // entirely.
                        if (!DifficultyLevelOmenData)
                        {
                            omenInstance.UpdateOmenCounter();
                            if (OmenAboutToTrigger())
                            {
                                omenInstance.PlayBlinkingFeedback();
                            }
                        }
                    }
                };
            }
            else
            {
                // Without a counter, the action is queued on every turn.
                omenCheckActivationAction = () =>
                {
                    if (beforeLightShieldRemoval)
                    {
                        ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance
                            .StartOfTurnOmenBeforeLightShieldRemovalOmenActions.Add(omenAction);
                    }
                    else
                    {
                        ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfTurnOmenActions
                            .Add(omenAction);
                    }
                };
            }

            // The check goes into the list that matches the action lists it fills.
            if (beforeLightShieldRemoval)
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance
                    .StartOfTurnOmenBeforeLightShieldRemovalCheckActivateActions.Add(omenCheckActivationAction);
            }
            else
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfTurnOmenCheckActivateActions.Add(omenCheckActivationAction);
            }

            // Difficulty-level omens add this asset to a separate list. Other omens add their
            // instance to the restart list and keep it for OmenRemoved.
            if (resetBetweenBattles)
            {
                if (!DifficultyLevelOmenData)
                {
                    ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Add(omenInstance);
                    this.omenInstance = omenInstance;
                }
                else
                {
                    ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmensDifficultyLevel.Add(this);
                }
            }
        }
        
        bool OmenAboutToTrigger()
        {
            // The test is equality, not >=, so a counter beyond TriggerAmount - 1 never counts as
            // about to trigger.
            return counter == TriggerAmount - 1;
        }

        Action OmenWithCounterAction(OmenInstance omenInstance)
        {
            return () =>
            {
                // Feedback and stopping the blink happen only on the turn the omen triggers, and
                // never for difficulty-level omens. ActivateOmen and the counter update run after
                // the 0.6-second delay.
                if (OmenAboutToTrigger() && !DifficultyLevelOmenData)
                {
                    omenInstance.ActivateOmenFeedback();
                    omenInstance.StopBlinkingFeedback();
                }
                ReferenceSingleton<CoroutineHandler>.Instance.InvokeAlternatives(0.6f, () =>
                {
                    ActivateOmen();
                    if (!DifficultyLevelOmenData)
                    {
                        omenInstance.UpdateOmenCounter();
                    }
                });
            };
        }
        
        Action OmenNoCounterAction(OmenInstance omenInstance)
        {
            return () =>
            {
                // Without a counter, feedback plays every time unless this is a difficulty-level
                // omen.
                if (!DifficultyLevelOmenData)
                {
                    omenInstance.ActivateOmenFeedback();
                }
                ReferenceSingleton<CoroutineHandler>.Instance.InvokeAlternatives(0.6f, () =>
                {
                    ActivateOmen();
                });
            };
        }

        public override void OmenRemoved()
        {
            if (beforeLightShieldRemoval)
            {
                // The Contains check makes removal do nothing if the check action is not in the
                // list.
                if (ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfTurnOmenBeforeLightShieldRemovalCheckActivateActions.Contains(omenCheckActivationAction))
                {
                    ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfTurnOmenBeforeLightShieldRemovalCheckActivateActions.Remove(omenCheckActivationAction);
                }
            }
            else
            {
                if (ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfTurnOmenCheckActivateActions.Contains(omenCheckActivationAction))
                {
                    ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfTurnOmenCheckActivateActions.Remove(omenCheckActivationAction);
                }
            }
            if (resetBetweenBattles)
            {
                if (!DifficultyLevelOmenData)
                {
                    ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Remove(omenInstance);
                    // This clears the field set in Initialize, not a parameter.
                    omenInstance = null;
                }
                else
                {
                    ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmensDifficultyLevel.Remove(this);
                }
            }
        }
        
        public override string OmenConvertedDescription()
        {
            // With a counter, TriggerAmount fills the every-X-turns phrase through Smart.Format;
            // for example, 3 gives the text for every 3 turns. Without a counter, the
            // start-of-your-turn phrase is used as is.
            var startOfTurnDescription = EnableOmenCounter ? localizationManager.GetLocalizedEveryXTurns() : localizationManager.GetLocalizedAtTheStartOfYourTurn(false);
            if (EnableOmenCounter)
            {
                startOfTurnDescription = Smart.Format(startOfTurnDescription, TriggerAmount);
            }
            var commonOmenText = base.OmenConvertedDescription();
            return startOfTurnDescription + localizationManager.GetLocalizedSpace() + commonOmenText;
        }
    }
}
