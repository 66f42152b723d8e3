/*
 * Purifies each active corrupted animal whenever the owner dodges corruption. timesAmount counts
 * dodges: the first dodge in a batch queues one activation coroutine and sets the actions queue
 * state, and later dodges only raise the count. The coroutine runs one purify wave per counted
 * dodge, each scaled by the dodged amount and checked for a critical. It then resets the count and
 * returns its constant VFX to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ThunderingRiposteEffect", menuName = "Data/Battle/Effects/Austra/ThunderingRiposte Effect")]
    public class ThunderingRiposteEffect : Effect
    {
        [Header("Thundering Riposte Effects")]
        [SerializeField] private PurifiedLightningAction purifiedLightningAction;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Description")]
        [SerializeField] private PurifyAction purifyAction;

        /// <summary>
        /// Runtime counter shared by ActivateThunderingRiposte and the queued coroutine. It is not
        /// serialized and is reset both by Initialize and at the end of the coroutine.
        /// </summary>
        [NonSerialized] private int timesAmount = 0;
        /// <summary>
        /// Holds the looping VFX object from the time it is spawned until it is released at the end
        /// of the coroutine.
        /// </summary>
        [NonSerialized] private GameObject constantVFXGameObjectDuringThunderingRiposte;

        /// <summary>
        /// World position each lightning VFX's nested grandchild is moved to, which sets where each
        /// bolt starts.
        /// </summary>
        [SerializeField] private Vector2 lightningStartPosition = new Vector2(4.5f, 6f);

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // NO_VALUE is shown through the purify description for -1.
            if (amount == EffectsValues.NO_VALUE)
            {
                amount = -1;
            }
            return Smart.Format(localizationManager.GetLocalizedWheneverYouDodgeCorruption(),  Smart.Format(localizationManager.GetLocalizedForEach(), purifyAction.GetActionDescription(amount).RemoveLast(), GetLocalizedDescription())) + AppendedDescription();
        }

        protected override string AppendedDescription() 
        {
            return "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThisPurifyCanTriggerCritical();
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            timesAmount = 0;
        }

        public int ActivateThunderingRiposte(int effectAmount, GameObject effectOwner, int corruptionDodgedAmount)
        {
            // Only a call made while the count is zero queues the coroutine. The coroutine reads
            // the count when it runs, so dodges before then add waves. Example: three dodges
            // before it starts give three waves.
            if (timesAmount == 0)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ThunderingRiposteActivation(effectAmount, effectOwner, corruptionDodgedAmount));
                ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            }
            timesAmount++;
            return effectAmount;
        }

        private IEnumerator ThunderingRiposteActivation(int purifyAmount, GameObject effectOwner, int corruptionDodgedAmount)
        {
            yield return new WaitForSeconds(0.1f);
            List<GameObject> targets = currentCorruptedAnimals.activeCorruptedAnimals;
            if (targets.Count > 0)
            {
                PlayerEffects playerEffects = effectOwner.GetComponent<PlayerEffects>();
                playerEffects.IsEffectActive(this, true);
                if (IsThirdVFXEnabled())
                {
                    constantVFXGameObjectDuringThunderingRiposte = GetThirdVFX(0);
                    constantVFXGameObjectDuringThunderingRiposte.GetComponent<ParticleEmissionController>().SetActive(true);
                }
                yield return new WaitForSeconds(0.5f);
                for (int i = 0; i < timesAmount; i++)
                {
                    // Targets are counted again before each wave. If none remain, later iterations
                    // do nothing.
                    if (targets.Count > 0)
                    {
                        effectOwner.GetComponent<PlayerSpriteControl>().PlayAnimationForced(AnimationType.Attack, AnimationChangeType.ReturnToIdleAnimation);
                        // Example: a purify of 2 with 3 corruption dodged gives 6 before the
                        // critical check. That one value is used for every target in the wave.
                        int purifyAmountTriggeringCritical = playerEffects.IsPlayerCriticalCheckCritical(purifyAmount * corruptionDodgedAmount);

                        for (int j = 0; j < targets.Count; j++)
                        {
                            targets[j].GetComponent<CorruptionStats>().Purify(purifyAmountTriggeringCritical);
                            if (IsSecondVFXEnabled())
                            {
                                if (IsSecondVFXEnabled())
                                {
                                    PlayEffectActivationSFX();
                                }
                                GetSecondVFX(GetVFXOwnerPosition(targets[j])).transform.GetChild(0).GetChild(0).position = lightningStartPosition;
                            }
                        }
                        purifiedLightningAction.PurifyAction.PlaySFX();
                        // No delay follows the final wave.
                        if (i < timesAmount - 1)
                        {
                            yield return new WaitForSeconds(purifiedLightningAction.DelayBetweenCorruptPurify);
                        }
                    }
                }
            }
            // The count resets even when there were no targets, so the next dodge can queue a new
            // activation.
            timesAmount = 0;
            if (constantVFXGameObjectDuringThunderingRiposte != null)
            {
                constantVFXGameObjectDuringThunderingRiposte.GetComponent<ParticleEmissionController>().SetActive(false);
                // Emission is switched off first, then the object goes back to the pool with a 5
                // second argument.
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(constantVFXGameObjectDuringThunderingRiposte, 5f);
            }
        }
    }
}
