/*
 * Doubles one player purify each time the omen counter wraps to zero, counting one step per purify
 * through the base ActivateOmen. When the counter sits one step short, the player receives
 * blazarDiskEffect and both the effect and the omen icon blink as a warning. The start-of-battle
 * callback repeats that warning when a battle opens with the counter already one short. When the
 * counter is not kept between battles, the instance is also listed in the handler's
 * RestartEndBattleOmens, and OmenRemoved clears every registration again.
 */
using System;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BlazarDiskOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/BlazarDisk Omen Data")]
    public class BlazarDiskOmenData : OmenData
    {
        [Header("Blazar Disk")]
        [SerializeField] private Effect blazarDiskEffect;
        [SerializeField] private GalreNia.Variables.GameObjectReference playerGameObjectReference;
        [SerializeField] private bool resetBetweenBattles;

        private Func<int, int> omenAction;
        private OmenInstance omenInstance;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            // The warning step is shared by the start-of-battle callback and the purify modifier.
            Action omenAboutAboutToTriggerAction = () =>
            {
                UnitEffects unitEffects = playerGameObjectReference.value.GetComponent<UnitEffects>();
                unitEffects.AddEffect(blazarDiskEffect, EffectsValues.NO_VALUE);

                // Play Feedback Blinking
                EffectInstance blazarDiskEffectInstance = unitEffects.IsEffectActiveGetEffectInstance(blazarDiskEffect);
                blazarDiskEffectInstance.PlayBlinkingFeedback();
                omenInstance.PlayBlinkingFeedback();
            };
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.BlazarDiskStartOfBattleOmenAction = () =>
            {
                if (OmenAboutToTrigger())
                {
                    omenAboutAboutToTriggerAction.Invoke();
                }
            };

            omenAction = (purifyAmount) =>
            {
                // The base ActivateOmen increments counter and resets it to 0 once it reaches
                // TriggerAmount. With TriggerAmount 3, purifies take the counter 0→1, then 1→2,
                // which is TriggerAmount - 1 and so triggers the warning, then 2→3 and back to 0.
                ActivateOmen(null);
                omenInstance.UpdateOmenCounter();
                // A counter of 0 right after activation means it just wrapped, so the doubling
                // happens once per cycle.
                if (OmenTriggered())  // only trigger once
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    omenInstance.StopBlinkingFeedback();
                    // The warning effect is removed as the bonus is spent.
                    playerGameObjectReference.value.GetComponent<UnitEffects>().RemoveEffect(blazarDiskEffect, false);
                    return purifyAmount * 2;
                }
                if (OmenAboutToTrigger())
                {
                    omenAboutAboutToTriggerAction.Invoke();
                }
                return purifyAmount;
            };
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyBlazarDiskOmenAction = omenAction;
            if (!KeepOmenCounterBetweenBattles)
            {
                // The instance is also kept in a field so OmenRemoved can remove exactly the same
                // entry.
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Add(omenInstance);
                this.omenInstance = omenInstance;
            }
        }

        private bool OmenTriggered()
        {
            return counter == 0;
        }

        private bool OmenAboutToTrigger()
        {
            return counter == TriggerAmount - 1;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.BlazarDiskStartOfBattleOmenAction = null;
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyBlazarDiskOmenAction = null;
            if (!KeepOmenCounterBetweenBattles)
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Remove(omenInstance);
                omenInstance = null;
            }
        }
    }

}
