/*
 * Raises OnLoseHeartAction, through a queued VFX coroutine when effects are on, or directly when
 * they are off. The astreasWrath variant is handed to the queue as its player-lose-heart coroutine
 * instead of being enqueued, and it raises the event only while some enemy is still active. With
 * VFX that check runs when the coroutine starts; without VFX it runs after a frame delay.
 */
using GalreNia.Events;
using System.Collections;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Events;

namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "LoseHeartAction", menuName = "Data/Battle/Battle Actions/LoseHeart Action")]
    public class LoseHeartAction : BattleAction {

        [Header("Action Specifics")]
        [SerializeField] private VoidEvent OnLoseHeartAction;
        [SerializeField] private bool astreasWrath;

        [Header("VFX")]
        [SerializeField] private bool enableVFXDelay;
        [ShowIf("enableVFXDelay")][SerializeField] private float VFXDelay;

        public override void Cast(GameObject source) {
            if (IsVFXEnabled()) {
                if (astreasWrath)
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.SetPlayerLoseHeartCoroutine(VFXCoroutine(source));
                else
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            } else {
                if (astreasWrath) {
                    // The wait is one frame longer than BattleHandler's
                    // FramesToWaitToUpdateCorruption, so the enemy check runs after that many
                    // frames have passed.
                    ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.InvokeAfterMultipleFrames(ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1, () => {
                        if (ReferenceSingleton<AssetsReference>.Instance.CurrentCorruptedAnimals.IsAnyEnemyActive())
                            OnLoseHeartAction.Raise();
                    }, false);
                } else {
                    OnLoseHeartAction.Raise();
                }
            }
        }

        private IEnumerator VFXCoroutine(GameObject source) {
            // With no active enemy, astreasWrath skips the SFX, the VFX and the event entirely.
            if (astreasWrath && !ReferenceSingleton<AssetsReference>.Instance.CurrentCorruptedAnimals.IsAnyEnemyActive())
                yield break;
            PlaySFX();
            SpawnVFX(GetVFXOwnerPosition(source));
            // When the delay is enabled, the event waits until VFXDelay seconds after the effect
            // spawns.
            if (enableVFXDelay)
                yield return new WaitForSeconds(VFXDelay);
            OnLoseHeartAction.Raise();
            // Waits one more frame after raising before the coroutine ends.
            yield return InvokeAlternatives.WaitOneFrame(false);
        }
    }
}
