/*
 * Copies an effect from one target to every other active unit, gated by soul heat tiers through
 * the inherited helper. On the first tier it either queues a coroutine that plays sound and
 * visuals, waits, then spreads, or blocks interaction and spreads at once. The second-tier
 * callback casts the second action instead. The spread reads the target's amount of the effect,
 * adds that amount to each other active unit, and then returns to the choose-action state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SpreadEssenceAction", menuName = "Data/Battle/Battle Actions/Sothis/SpreadEssence Action")]
    public class SpreadEssenceAction : MultipleSoulHeatTierAction
    {
        [Header("Effects")]
        [SerializeField] private Effect effectToSpread;
        [SerializeField] private CurrentActiveUnits currentActiveUnits;

        [Header("VFX")]
        [SerializeField] private float vfxDelay;

        public override bool CheckCondition(GameObject target, int actionValue)
        {
            // Any target is valid while soul heat to use is below the action value. Otherwise the
            // target must carry some of the effect to spread.
            return GetSoulHeatAmountToUse(true) < actionValue || target.GetComponent<UnitEffects>().IsEffectActiveGetAmount(effectToSpread, false) > 0;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            CastMultipleSoulHeatTierFirstActionSoulHeatVariableAction(() =>
            {
                if (IsVFXEnabled())
                {
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(DefaultCastVFXDelay(target, amount, source), false);
                    ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                }
                else
                {
                    // The direct path enters the no-interaction state here. The queued path
                    // reaches DefaultCast without this call.
                    ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();
                    DefaultCast(target, amount, source);
                }
            }, () =>
            {
                secondBattleAction.CastTargetAmount(target, secondActionValue, source);
            }, null, amount, source);
        }

        private IEnumerator DefaultCastVFXDelay(GameObject target, int amount, GameObject source)
        {
            PlaySFX();
            SpawnVFX(GetVFXOwnerPosition(target), 4f);
            yield return new WaitForSeconds(vfxDelay);
            DefaultCast(target, amount, source);
        }

        private void DefaultCast(GameObject target, int amount, GameObject source)
        {
            // The amount read here is what each other unit gains: a target with 3 of the effect
            // gives 3 to every other active unit. This call passes true, unlike the condition
            // check.
            int effectAmount = target.GetComponent<UnitEffects>().IsEffectActiveGetAmount(effectToSpread, true);

            if (effectAmount > 0)
            {
                // The active unit list is fetched again on every iteration. The target itself is
                // skipped, so it gains nothing from its own spread.
                for (int i = 0; i < currentActiveUnits.GetCurrentActiveUnits().Count; i++)
                {
                    GameObject gainEffectTarget = currentActiveUnits.GetCurrentActiveUnits()[i];

                    if (gainEffectTarget != target)
                    {
                        gainEffectTarget.GetComponent<UnitEffects>().AddEffect(effectToSpread, effectAmount, true, true, null, true, -1, false);
                    }
                }
            }

            // Runs whether or not anything spread, so the state always moves back toward choosing
            // an action.
            ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
        }
    }
}
