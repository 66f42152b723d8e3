/*
 * Purifies a target repeatedly as timed lightning hits, queued as coroutines on the actions queue.
 * Each coroutine first waits (one frame, or a full delay after an optional start callback) and
 * checks auto-cancel. It then calls PurifyAction's XTime purify once per hit, with optional
 * per-hit and after-all callbacks. Visual timing has two modes: sequenceVFX starts a parallel
 * coroutine that plays all effects at the hit spacing, while the default mode spawns an effect
 * with each hit. The default single and area entry points activate the safe-critical omen, and
 * every coroutine deactivates it at the end.
 */
using System;
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(
        fileName = "PurifiedLightningAction",
        menuName = "Data/Battle/Battle Actions/Purification Actions/Purified Lightning Action")]
    public class PurifiedLightningAction : LightningAction
    {
        [Header("Action Specifics")]
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private bool enableVFXDelay;
        [SerializeField, ShowIf(nameof(enableVFXDelay))]
        private float vfxDelay;
        [SerializeField] private bool sequenceVFX;

        public PurifyAction PurifyAction => purifyAction;
        public bool EnableVFXDelay => enableVFXDelay;

        /// <summary>
        /// The second argument is the hit count, and each hit purifies by
        /// CorruptPurifyAmountWithModifier.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int timesAmount, GameObject source)
        {
            SingleTargetCastDefault(target, timesAmount, CorruptPurifyAmountWithModifier, source);
        }

        public void SingleTargetCastDefault(GameObject target, int timesAmount, int purifyAmount, GameObject source,
            Action onEachPurifyAction = null, Action startAction = null, Action afterAllLightningsAction = null)
        {
            ActivateSafeCriticalOmen(source);
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            gameStateManager.ActionsQueueState.EnqueueAction(SingleTargetCast(target, timesAmount, purifyAmount, source,
                onEachPurifyAction, startAction, afterAllLightningsAction));
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }

        /// <summary>
        /// Enqueued ahead of the main action. It does not activate the safe-critical omen and takes
        /// no after-all callback, though the coroutine still deactivates the omen when it ends.
        /// </summary>
        public void SingleTargetCastDefaultBeforeMainActionCoroutine(GameObject target, int timesAmount,
            int purifyAmount, GameObject source, Action onEachPurifyAction, Action startAction)
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            gameStateManager.ActionsQueueState.EnqueueBeforeMainActionAction(SingleTargetCast(target, timesAmount,
                purifyAmount, source, onEachPurifyAction, startAction));
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }

        private IEnumerator SingleTargetCast(GameObject target, int timesAmount, int purifyAmount, GameObject source,
            Action onEachPurifyAction = null,  Action startAction = null, Action afterAllLightningsAction = null)
        {
            // A start callback is followed by a full hit delay before the first purify; without
            // one, the coroutine waits only one frame.
            if (startAction != null)
            {
                startAction();
                yield return new WaitForSeconds(DelayBetweenCorruptPurify);
            }
            else
            {
                yield return InvokeAlternatives.WaitOneFrame();
            }
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            // In sequenced mode the effects run on a separate coroutine. vfxDelay is waited once
            // whenever VFX are enabled, independent of enableVFXDelay, so the first purify lags
            // its visual by that amount.
            if(sequenceVFX)
            {
                if (IsVFXEnabled())
                {
                    ReferenceSingleton<CoroutineHandler>.Instance.Run(VFXCoroutine(timesAmount, target));
                    yield return new WaitForSeconds(vfxDelay);
                }

                for (int i = 0; i < timesAmount; i++)
                {
                    purifyAction.CastTargetAmountXTime(target, purifyAmount, source);
                    onEachPurifyAction?.Invoke();
                    yield return new WaitForSeconds(DelayBetweenCorruptPurify);
                }
            }
            else
            {
                for (int i = 0; i < timesAmount; i++)
                {
                    SpawnVFX(GetVFXOwnerPosition(target), 3f);
                    if (IsVFXEnabled())
                    {
                        PlaySFX();
                    }

                    // Each hit waits either vfxDelay before the purify or the standard delay after
                    // it, never both. With vfxDelay 0.2 and a delay of 0.5, enabled VFX give 0.2
                    // per hit and disabled VFX give 0.5.
                    bool usedVFXDelay = enableVFXDelay && IsVFXEnabled();
                    if (usedVFXDelay)
                    {
                        yield return new WaitForSeconds(vfxDelay);
                    }

                    purifyAction.CastTargetAmountXTime(target, purifyAmount, source);
                    onEachPurifyAction?.Invoke();
                    if (!usedVFXDelay)
                    {
                        yield return new WaitForSeconds(DelayBetweenCorruptPurify);
                    }
                }
            }
            // Runs after all hits, including when timesAmount is 0.
            afterAllLightningsAction?.Invoke();
            DeactivateSafeCriticalOmen();
        }

        /// <summary>
        /// Plays the sound and the effect once per hit, spaced by the same delay as the purify
        /// loop.
        /// </summary>
        private IEnumerator VFXCoroutine(int timesAmount, GameObject target)
        {
            for (int i = 0; i < timesAmount; i++)
            {
                PlaySFX();
                SpawnVFX(GetVFXOwnerPosition(target), 4);
                yield return new WaitForSeconds(DelayBetweenCorruptPurify);
            }
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int timesAmount, GameObject source = null)
        {
            ActivateSafeCriticalOmen(source);
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(MultipleTargetCast(targets, timesAmount, source));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }

        /// <summary>
        /// Each round spawns an effect on every target, plays one sound if VFX are enabled,
        /// purifies all targets together and waits one delay.
        /// </summary>
        private IEnumerator MultipleTargetCast(List<GameObject> targets, int timesAmount, GameObject source)
        {
            yield return InvokeAlternatives.WaitOneFrame();
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            for (int i = 0; i < timesAmount; i++)
            {
                for (int j = 0; j < targets.Count; j++)
                {
                    SpawnVFX(GetVFXOwnerPosition(targets[j]), 3f);
                }
                if (IsVFXEnabled())
                {
                    PlaySFX();
                }
                purifyAction.AreaCastTargetAmountXTime(targets, CorruptPurifyAmountWithModifier, source);
                yield return new WaitForSeconds(DelayBetweenCorruptPurify);
            }
            DeactivateSafeCriticalOmen();
        }
    }
}
