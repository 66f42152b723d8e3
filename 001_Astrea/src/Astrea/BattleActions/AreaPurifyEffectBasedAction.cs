/*
 * Purifies a group of targets by amounts scaled to how much of a configured effect each one
 * carries, optionally firing an effect action first and a follow-up step afterwards.
 * AreaCastTargetAmount picks between an immediate path and a coroutine queued on the game state
 * manager that spawns VFX, waits vfxDelay seconds, and then does the same work. Both paths build
 * parallel lists of targets and purify amounts, play SFX, spawn VFX at each chosen target and hand
 * the lists to purifyAction. Then, unless platinumStar is set, they either add soul heat per unit
 * still carrying the effect or cast a secondary purify scaled by affected companions.
 */
using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using Astrea.Purifications;
using Astrea.Purifications.Actions;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "AreaPurifyEffectBasedAction", menuName = "Data/Battle/Battle Actions/Purification Actions/AreaPurifyEffectBased Action")]
    public class AreaPurifyEffectBasedAction : BattleAction
    {
        [Header("Apply Effect")]
        [SerializeField] bool applyEffectBeforePurify;
        /// <summary>
        /// Shown in the inspector only with applyEffectBeforePurify; the effect action is fired
        /// with effectAmount, not with the cast amount.
        /// </summary>
        [SerializeField][ShowIf("applyEffectBeforePurify")] BattleAction effectAction;
        [SerializeField][ShowIf("applyEffectBeforePurify")] int effectAmount;
        [SerializeField][ShowIf("applyEffectBeforePurify")] OmenLogic effectOmenLogic;

        [Header("Area Purify Effect Based")]
        [SerializeField] PurifyAction purifyAction;
        [SerializeField] CurrentActiveUnits currentActiveUnits;
        [SerializeField] Effect effect;
        /// <summary>
        /// When set, targets without the effect are still purified by the cast amount, and a
        /// computed amount of zero is replaced by the cast amount.
        /// </summary>
        [SerializeField] bool useAmountAsBasePurify;

        [Header("Secondary Action")]
        [SerializeField] bool cleansingConflagration;
        /// <summary>
        /// Hidden when cleansingConflagration or platinumStar is set: platinumStar skips the
        /// follow-up step entirely, and cleansingConflagration uses soulHeat instead of these
        /// fields.
        /// </summary>
        [SerializeField][HideIf("hideSecondaryAction")] PurifyAction secondaryPurifyAction;
        [SerializeField][HideIf("hideSecondaryAction")] OmenLogic secondaryPurifyActionOmenLogic;
        [SerializeField][HideIf("hideSecondaryAction")] CurrentCompanions currentCompanions;
        [SerializeField, ShowIf("cleansingConflagration")] SoulHeat soulHeat;
        [SerializeField] bool platinumStar;
        /// <summary>
        /// The effect's stack count is divided by this and rounded up before being multiplied by
        /// the cast amount; the default of 1 uses the stack count as it is.
        /// </summary>
        [SerializeField] int effectAmountDivider = 1;
        [SerializeField] bool ignoreCheckConditionToBeCasted;

        [Header("VFX")]
        [SerializeField] bool enableVFXDelay;
        /// <summary>
        /// Seconds waited between spawning the VFX and applying the purify; read only when
        /// enableVFXDelay is set and VFX are enabled.
        /// </summary>
        [SerializeField, ShowIf("enableVFXDelay")] float vfxDelay;


        public bool ApplyEffectBeforePurify => applyEffectBeforePurify;
        public BattleAction EffectAction => effectAction;
        public int EffectAmount => effectAmount;
        public PurifyAction PurifyAction => purifyAction;
        public Effect Effect => effect;
        public bool CleansingConflagration => cleansingConflagration;
        public PurifyAction SecondaryPurifyAction => secondaryPurifyAction;
        bool hideSecondaryAction => cleansingConflagration || platinumStar;


        /// <summary>
        /// Castable when any active unit carries the effect, or always when
        /// ignoreCheckConditionToBeCasted is set.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            if (ignoreCheckConditionToBeCasted)
            {
                return true;
            }

            return currentActiveUnits.IsAnyTargetWithEffect(effect);
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            if (applyEffectBeforePurify)
            {
                // Called before either path reads the targets' effect amounts.
                effectOmenLogic.ActivateOmen(effectAction, effectAmount, null, source);
            }

            if (IsVFXEnabled() && enableVFXDelay)
            {
                // The coroutine is enqueued rather than started here, and the queue state is then
                // entered so the game state manager runs it in turn with other queued actions.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(targets, amount, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                CastWithoutDelay(targets, amount, source);
            }
        }

        /// <summary>
        /// Same steps as CastWithoutDelay, with a wait between the VFX and the purify, plus a final
        /// auto-cast cancel check.
        /// </summary>
        IEnumerator VFXCoroutine(List<GameObject> targets, int amount, GameObject source)
        {
            List<GameObject> targetsToDealPurify = new List<GameObject>();
            List<int> purifyAmounts = new List<int>();

            for (int i = 0; i < targets.Count; i++)
            {
                int effectAmount = targets[i].GetComponent<UnitEffects>().IsEffectActiveGetAmount(effect);
                if (effectAmount > 0)
                {
                    // Example: 5 stacks, divider 2, cast amount 3 gives ceil(2.5) = 3, times 3 =
                    // 9. A result of zero comes from a cast amount of zero.
                    int calculatedPurifyAmount = Mathf.CeilToInt((float)effectAmount / (float)effectAmountDivider) * amount;
                    if (calculatedPurifyAmount == 0 && useAmountAsBasePurify)
                    {
                        calculatedPurifyAmount = amount;
                    }

                    purifyAmounts.Add(calculatedPurifyAmount);
                    targetsToDealPurify.Add(targets[i]);
                }
                else if (useAmountAsBasePurify)
                {
                    purifyAmounts.Add(amount);
                    targetsToDealPurify.Add(targets[i]);
                }
            }

            PlaySFX();

            for (int i = 0; i < targetsToDealPurify.Count; i++)
            {
                SpawnVFX(GetVFXOwnerPosition(targetsToDealPurify[i]));
            }

            // The VFX spawned above play during this wait; the purify lands only after it.
            yield return new WaitForSeconds(vfxDelay);

            purifyAction.AreaTargetCastEffectBasedAreaPurify(targetsToDealPurify, purifyAmounts, source);

            if (!platinumStar)
            {
                if (cleansingConflagration)
                {
                    // Counted after the purify, so only units still carrying the effect count; two
                    // such units add 2 soul heat.
                    int targetsWithEffectAmount = currentActiveUnits.TargetWithEffectAmount(effect);
                    if (targetsWithEffectAmount > 0)
                    {
                        soulHeat.ModifySoulHeat(targetsWithEffectAmount);
                    }
                }
                else
                {
                    // Example: 3 companions with the effect and a cast amount of 2 give a
                    // secondary purify of 6.
                    int companionsWithEffectAmount = currentCompanions.IsCompanionsWithEffectGetAmount(effect);
                    if (companionsWithEffectAmount > 0)
                    {
                        secondaryPurifyActionOmenLogic.ActivateOmen(secondaryPurifyAction, companionsWithEffectAmount * amount, null, source);
                    }
                }

                // Only the delayed path runs this check, and only when platinumStar is not set.
                CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            }
        }

        /// <summary>
        /// Immediate counterpart of VFXCoroutine: the same target selection, amounts and follow-up
        /// step in one frame, without the auto-cast cancel check.
        /// </summary>
        void CastWithoutDelay(List<GameObject> targets, int amount, GameObject source)
        {
            List<GameObject> targetsToDealPurify = new List<GameObject>();
            List<int> purifyAmounts = new List<int>();

            for (int i = 0; i < targets.Count; i++)
            {
                int effectAmount = targets[i].GetComponent<UnitEffects>().IsEffectActiveGetAmount(effect);
                if (effectAmount > 0)
                {
                    int calculatedPurifyAmount = Mathf.CeilToInt((float)effectAmount / (float)effectAmountDivider) * amount;
                    if (calculatedPurifyAmount == 0 && useAmountAsBasePurify)
                    {
                        calculatedPurifyAmount = amount;
                    }

                    purifyAmounts.Add(calculatedPurifyAmount);
                    targetsToDealPurify.Add(targets[i]);
                }
                else if (useAmountAsBasePurify)
                {
                    purifyAmounts.Add(amount);
                    targetsToDealPurify.Add(targets[i]);
                }
            }

            PlaySFX();

            for (int i = 0; i < targetsToDealPurify.Count; i++)
            {
                SpawnVFX(GetVFXOwnerPosition(targetsToDealPurify[i]));
            }

            purifyAction.AreaTargetCastEffectBasedAreaPurify(targetsToDealPurify, purifyAmounts, source);

            if (!platinumStar)
            {
                if (cleansingConflagration)
                {
                    int targetsWithEffectAmount = currentActiveUnits.TargetWithEffectAmount(effect);
                    if (targetsWithEffectAmount > 0)
                    {
                        soulHeat.ModifySoulHeat(targetsWithEffectAmount);
                    }
                }
                else
                {
                    int companionsWithEffectAmount = currentCompanions.IsCompanionsWithEffectGetAmount(effect);
                    if (companionsWithEffectAmount > 0)
                    {
                        secondaryPurifyActionOmenLogic.ActivateOmen(secondaryPurifyAction, companionsWithEffectAmount * amount, null, source);
                    }
                }
            }
        }
    }
}
