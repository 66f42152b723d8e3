/*
 * Purifies a target by a base amount plus a bonus scaled by how many stacks of a chosen effect the
 * target carries. The purify runs through the linked PurifyAction, so all of its modifiers apply
 * on top. With VFX on and a delay enabled, a coroutine queued on the action queue plays VFX and
 * SFX, waits, and then purifies; otherwise everything happens at once.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;
    using GalreNia;
    using NaughtyAttributes;
    using System.Collections;

    [CreateAssetMenu(fileName = "PurifyEffectBasedAction", menuName = "Data/Battle/Battle Actions/Cellarius/PurifyEffectBased Action")]
    public class PurifyEffectBasedAction : BattleAction
    {
        [Header("Effect")]
        [SerializeField]
        private Effect effect;

        [Header("Purify Action")]
        [SerializeField]
        private PurifyAction purifyAction;
        public PurifyAction PurifyAction => purifyAction;

        [SerializeField]
        private int basePurifyAmount;
        public int BasePurifyAmount => basePurifyAmount;

        [SerializeField]
        private int effectAmountDivider = 1;

        [SerializeField]
        private bool basePurifyAmountIsAmount;

        [SerializeField]
        private bool enableCurrentCorruptedAnimals = true;

        [SerializeField]
        [ShowIf(nameof(enableCurrentCorruptedAnimals))]
        private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("VFX")]
        [SerializeField]
        private bool enableVFXDelay;

        [SerializeField]
        [ShowIf(nameof(enableVFXDelay))]
        private float vfxDelay;
        /// <summary>
        /// Castable when a base amount is set; otherwise only when some current enemy has the
        /// effect, which needs currentCorruptedAnimals assigned even though the inspector hides it
        /// when disabled.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            if (basePurifyAmount > 0)
            {
                return true;
            }

            return currentCorruptedAnimals.IsAnyEnemyWithEffect(effect);
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // Stacks are divided with rounding up, then multiplied by the cast amount: 5 stacks, a
            // divider of 2 and an amount of 3 give ceil(2.5) = 3, times 3 = 9, so a base of 2
            // purifies 11.
            int addedAmountByEffect = Mathf.CeilToInt((float)target.GetComponent<UnitEffects>().IsEffectActiveGetAmount(effect) / effectAmountDivider) * amount;

            // With no stacks the bonus would be 0; this option falls back to the cast amount
            // instead.
            if(addedAmountByEffect == 0 && basePurifyAmountIsAmount)
            {
                addedAmountByEffect = amount;
            }

            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && enableVFXDelay)
            {
                // The total is computed now, so stack changes during the delay do not affect it.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastTargetAmountVFXDelay(target, basePurifyAmount + addedAmountByEffect, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                SpawnVFX(GetVFXOwnerPosition(target));

                if (IsVFXEnabled())
                {
                    PlaySFX();
                }

                purifyAction.CastTargetAmount(target, basePurifyAmount + addedAmountByEffect, source);

                CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            }
        }

        private IEnumerator CastTargetAmountVFXDelay(GameObject target, int amount, GameObject source)
        {
            SpawnVFX(GetVFXOwnerPosition(target));

            if (IsVFXEnabled())
            {
                PlaySFX();
            }

            yield return new WaitForSeconds(vfxDelay);

            purifyAction.CastTargetAmount(target, amount, source);

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
    }
}
