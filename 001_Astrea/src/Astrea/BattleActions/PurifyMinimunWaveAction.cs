/*
 * Purifies a target and checks how many wave stacks it carries. At or above the threshold it runs
 * a threshold action and spends wave stacks; below it, it adds more wave.
 * purifyAfterMinimunWaveAction decides whether that wave check happens before or after the purify.
 * With VFX on and the delay enabled, the same sequence runs in a coroutine on the action queue
 * after vfxDelay. Otherwise the VFX, sound and purify happen at once.
 */
using GalreNia;
using NaughtyAttributes;
using System.Collections;
using UnityEngine;

namespace Astrea.BattleActions
{
    public class PurifyMinimunWaveAction : PurifyMinimunWaveBaseAction
    {
        [Header("PurifyMinimunWave")]
        [SerializeField] private bool purifyAfterMinimunWaveAction;

        [Header("VFX")]
        [SerializeField] private bool enableVFXDelay;
        [SerializeField, ShowIf("enableVFXDelay")] private float vfxDelay;

        public override void CastTargetAmount(GameObject target, int purifyAmount, GameObject source)
        {
            if (VFXHandler.Instance.IsVFXEnabled()
                && enableVFXDelay)
            {
                GameStateManager.Instance.ActionsQueueState.EnqueueAction(CastTargetAmountVFXDelay(target, purifyAmount, source));
                GameStateManager.Instance.SetActionsQueueState();

                return;
            }

            // With the flag set the wave check runs before purifying; with it clear, it runs
            // after. Exactly one of the two calls fires per cast.
            if (purifyAfterMinimunWaveAction)
            {
                TryTriggeringMinimumWaveAction(target, source);
            }

            SpawnVFX(GetVFXOwnerPosition(target), 3);

            if (IsVFXEnabled())
            {
                PlaySFX();
            }

            purifyAction.CastTargetAmount(target, purifyAmount, source);
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            if (!purifyAfterMinimunWaveAction)
            {
                TryTriggeringMinimumWaveAction(target, source);
            }
        }
        private IEnumerator CastTargetAmountVFXDelay(GameObject target, int amount, GameObject source)
        {
            SpawnVFX(GetVFXOwnerPosition(target), 3);

            if (IsVFXEnabled())
            {
                PlaySFX();
            }

            yield return new WaitForSeconds(vfxDelay);

            if (purifyAfterMinimunWaveAction)
            {
                TryTriggeringMinimumWaveAction(target, source);
            }

            purifyAction.CastTargetAmount(target, amount, source);
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);

            if (!purifyAfterMinimunWaveAction)
            {
                TryTriggeringMinimumWaveAction(target, source);
            }
        }

        private void TryTriggeringMinimumWaveAction(GameObject target, GameObject source)
        {
            UnitEffects targetUnitEffects = target.GetComponent<UnitEffects>();

            // Reaching the threshold triggers MinimunWaveAction instead of adding wave. For
            // example, 3 stacks with minimunWaveAmount 3 and waveCost 2 runs the action and asks
            // to remove 2 stacks, while 2 stacks only applies more wave.
            if (targetUnitEffects.IsEffectActiveGetAmount(waveEffect) >= minimunWaveAmount)
            {
                MinimunWaveAction(source);

                if (waveCost > 0)
                {
                    targetUnitEffects.IsEffectActiveAndDecreaseEffect(waveEffect, waveCost, true, true);
                }
            }
            else
            {
                ApplyWave(target);
            }
        }

        /// <summary>
        /// Does nothing here; subclasses override it to act when the wave threshold is met.
        /// </summary>
        public virtual void MinimunWaveAction(GameObject source) { }
    }
}
