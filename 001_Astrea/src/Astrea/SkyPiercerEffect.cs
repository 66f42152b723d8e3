/*
 * Batches purify hits on random enemies. Each activation increments timesAmount, and the first one
 * enqueues a coroutine and switches to the actions queue state. The coroutine then strikes
 * timesAmount times: each hit picks a random target, lets the player's critical check scale the
 * purify, and applies it. Afterwards it resets the count. Pacing depends on whether VFX is
 * enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using UnityEngine;
using SmartFormat = UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SkyPiercerEffect", menuName = "Data/Battle/Effects/Austra/SkyPiercer Effect")]
    public class SkyPiercerEffect : Effect
    {
        [Header("Sky Piercer Effect")]
        [SerializeField]
        private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField]
        private float timeBetweenPurifiesVFX;
        [SerializeField]
        private float timeBetweenPurifies;
        [SerializeField]
        private PurifyAction purifyAction;
        /// <summary>
        /// Shared by ActivateEffect and the coroutine; zero means nothing is queued.
        /// </summary>
        [NonSerialized]
        private int timesAmount = 0;
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return SmartFormat.Smart.Format(GetLocalizedDescription(),
                localizationManager.GetLocalizedWhereXTimes(purifyAction.GetActionDescription(amount).RemoveLast(), amount == EffectsValues.NO_VALUE, "", true)) + AppendedDescription();
        }

        protected override string AppendedDescription()
        {
            return "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThisPurifyCanTriggerCritical();
        }
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            timesAmount = 0;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            if (timesAmount == 0)
            {
                // Later activations before the coroutine runs only add hits, using the amount from
                // the first call. Three activations of amount 5 give three purifies of 5.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(PurifyRandomEnemy(effectAmount, effectOwner));
                ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            }
            timesAmount++;
            return effectAmount;
        }

        private IEnumerator PurifyRandomEnemy(int purifyAmount, GameObject effectOwner)
        {
            yield return new WaitForSeconds(0.05f);
            // targets is the same list object as activeCorruptedAnimals, so removals during the
            // waits affect later picks. Once it is empty, the remaining iterations do nothing.
            List<GameObject> targets = currentCorruptedAnimals.activeCorruptedAnimals;
            if (currentCorruptedAnimals.activeCorruptedAnimals.Count > 0)
            {
                PlayerEffects playerEffects = effectOwner.GetComponent<PlayerEffects>();
                playerEffects.IsEffectActive(this, true, false);
                yield return new WaitForSeconds(0.3f);
                for (int i = 0; i < timesAmount; i++)
                {
                    if (targets.Count > 0)
                    {
                        GameObject target = targets.PickRandom();
                        if (IsVFXEnabled())
                        {
                            PlayEffectActivationSFX();
                            SpawnVFX(GetVFXOwnerPosition(target), 3f);
                            yield return new WaitForSeconds(timeBetweenPurifiesVFX);
                        }
                        effectOwner.GetComponent<PlayerSpriteControl>().PlayAnimationForced(AnimationType.Attack, AnimationChangeType.ReturnToIdleAnimation);
                        // Each hit runs its own critical check, so hits in one batch can differ.
                        int totalPurify = playerEffects.IsPlayerCriticalCheckCritical(purifyAmount);
                        target.GetComponent<CorruptionStats>().Purify(totalPurify);
                        // Without VFX the wait falls only between hits, none after the last; with
                        // VFX the wait follows each VFX, before the purify.
                        if (!IsVFXEnabled() && i < timesAmount - 1)
                        {
                            yield return new WaitForSeconds(timeBetweenPurifies);
                        }
                    }
                }
            }
            // The reset also runs when no enemies were active, so the next activation queues
            // afresh.
            timesAmount = 0;
        }
    }
}
