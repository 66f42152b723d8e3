/*
 * Delivers corruption as a series of timed hits by queueing coroutines that call CorruptAction's
 * XTime methods once per hit. Most entry points treat their amount argument as the hit count and
 * use CorruptPurifyAmountWithModifier as the corruption per hit. They enqueue the coroutine on the
 * actions queue and switch to that state. SingleTargetCastDefault instead takes both counts
 * explicitly and first activates the safe-critical omen, and subclasses can act after the first
 * hit through SingleTargetCastAfterFirstCorruption.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(
        fileName = "CorruptedLightningAction",
        menuName = "Data/Battle/Battle Actions/Purification Actions/Corrupted Lightning Action")]
    public class CorruptedLightningAction : LightningAction
    {
        [Header("Action Specifics")]
        [SerializeField] protected CorruptAction corruptAction;

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(SingleTargetCast(target, amount, CorruptPurifyAmountWithModifier, source));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }

        /// <summary>
        /// Passes the modifier through to every hit, so a caller can pass CANTBEINCREASEDCORRUPTION
        /// to opt out of frenzy doubling.
        /// </summary>
        public void CastTargetAmountWithCorruptionPurifyModifierEnum(GameObject target, int amount, GameObject source,
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(SingleTargetCast(target,
                amount, CorruptPurifyAmountWithModifier, source, corruptionPurifyModifierEnum));
            ReferenceSingleton<GameStateManager>.Instance.SetState(
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }

        public void SingleTargetCastDefault(GameObject target, int timesAmount, int corruptAmount, GameObject source)
        {
            ActivateSafeCriticalOmen(source);
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            gameStateManager.ActionsQueueState.EnqueueAction(SingleTargetCast(target, timesAmount, corruptAmount, source));
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }

        /// <summary>
        /// Puts the coroutine ahead of the main action through EnqueueBeforeMainActionAction
        /// instead of the regular queue.
        /// </summary>
        public void CastTargetAmountEnqueueBeforeMainActionAction(GameObject target, int amount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueBeforeMainActionAction(
                SingleTargetCast(target, amount, CorruptPurifyAmountWithModifier, source));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }

        /// <summary>
        /// Waits one frame before the auto-cancel check and the first hit. Each hit is followed by
        /// a delay, the last one included: timesAmount 3 gives three corruptions and three waits,
        /// while 0 corrupts nothing and never calls the hook.
        /// </summary>
        public IEnumerator SingleTargetCast(GameObject target, int timesAmount, int corruptAmount, GameObject source,
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            yield return InvokeAlternatives.WaitOneFrame();
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            for (int i = 0; i < timesAmount; i++)
            {
                corruptAction.CastTargetAmountXTime(target, corruptAmount, source, corruptionPurifyModifierEnum);
                if (i == 0)
                {
                    // The hook runs exactly once, right after the first hit has been applied.
                    SingleTargetCastAfterFirstCorruption(source);
                }
                yield return new WaitForSeconds(DelayBetweenCorruptPurify);
            }
        }

        /// <summary>
        /// Empty by default; override it to act after the first hit.
        /// </summary>
        public virtual void SingleTargetCastAfterFirstCorruption(GameObject source)
        {

        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int actionAmount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(MultipleTargetCast(targets, actionAmount, source));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }

        /// <summary>
        /// Every round corrupts all targets at once with CorruptPurifyAmountWithModifier and then
        /// waits one delay.
        /// </summary>
        private IEnumerator MultipleTargetCast(List<GameObject> targets, int timesAmount, GameObject source)
        {
            yield return InvokeAlternatives.WaitOneFrame();
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            for (int i = 0; i < timesAmount; i++)
            {
                corruptAction.AreaCastTargetAmountXTime(targets, CorruptPurifyAmountWithModifier, source);
                yield return new WaitForSeconds(DelayBetweenCorruptPurify);
            }
        }
    }
}
