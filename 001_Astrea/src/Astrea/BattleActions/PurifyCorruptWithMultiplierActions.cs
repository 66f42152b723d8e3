/*
 * Base for actions that turn a counter into a purify amount and hand it to a wrapped
 * purifyCorruptAction. Subclasses override PurifyCounter, and PurifyAmount combines it with an
 * optional fixed multiplier and base amount. Each cast path runs BeforePurify, then the wrapped
 * cast, then AfterPurify, spawning VFX and SFX along the way. Single-target casts can be deferred
 * through the actions queue by a coroutine that waits vfxDelay before the purify lands.
 */
namespace Astrea.BattleActions
{
    using GalreNia;
    using NaughtyAttributes;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class PurifyCorruptWithMultiplierActions : BattleAction
    {
        [Header("Purify")]
        [SerializeField] protected BattleAction purifyCorruptAction;
        /// <summary>
        /// When false, the amount passed to PurifyAmount serves as the multiplier instead of
        /// purifyMultiplier.
        /// </summary>
        [SerializeField] bool fixedPurifyMultiplier;
        [SerializeField, ShowIf("fixedPurifyMultiplier")] int purifyMultiplier;
        [SerializeField] bool enableBasePurifyAmount;
        [SerializeField, ShowIf("enableBasePurifyAmount")] int basePurifyAmount;
        /// <summary>
        /// Switches PurifyAmount from base + counter * multiplier to base * counter * multiplier.
        /// </summary>
        [SerializeField, ShowIf("enableBasePurifyAmount")] bool multiplyByBase;
        [SerializeField] bool ignoreForEachOnDescription;
        [SerializeField] bool ignoreCheckConditionToBeCasted;
        [Header("VFX")]
        [SerializeField] protected bool enableVFXDelay;
        [SerializeField, ShowIf("enableVFXDelay")] protected float vfxDelay;
        [SerializeField] bool vfxOnSource;

        public BattleAction PurifyCorruptAction { get => purifyCorruptAction; }
        public bool FixedPurifyMultiplier { get => fixedPurifyMultiplier; }
        public int PurifyMultiplier { get => purifyMultiplier; }
        public bool EnableBasePurifyAmount { get => enableBasePurifyAmount; }
        public int BasePurifyAmount { get => basePurifyAmount; }
        public bool IgnoreForEachOnDescription { get => ignoreForEachOnDescription; }

        public override bool CheckConditionToBeCasted(int actionValue)
        {
            if (ignoreCheckConditionToBeCasted)
                return true;

            // The preview flag goes to PurifyCounter, letting subclasses such as
            // PurifyEffectAmountAction count effects that will be gained before the purify; the
            // action is castable only when the result is positive.
            return this.PurifyAmount(actionValue, true) > 0;
        }

        /// <summary>
        /// Returns 0, so without an override PurifyAmount yields just the base amount in both
        /// modes.
        /// </summary>
        public virtual int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return 0;
        }

        public virtual int PurifyAmount(int amount, bool checkConditionToBeCastedOrPreview = false)
        {
            // Outside the battle scene every amount is 0, which also makes
            // CheckConditionToBeCasted false unless ignoreCheckConditionToBeCasted is set.
            if (!this.isOnBattleScene)
                return 0;

            int purifyMultiplier = fixedPurifyMultiplier == true ? this.PurifyMultiplier : amount;
            int purifyBaseAmount = enableBasePurifyAmount == true ? basePurifyAmount : 0;
            int purifyTotalAmount = 0;

            // Multiplicative example: base 2, counter 3 and multiplier 4 give 24, and if any
            // factor is 0 the total falls back to the bare base. Additive example: base 1, counter
            // 3 and multiplier 2 give 1 + 6 = 7.
            if (multiplyByBase)
            {
                purifyTotalAmount = purifyBaseAmount * this.PurifyCounter(checkConditionToBeCastedOrPreview) * purifyMultiplier;

                if (purifyTotalAmount == 0)
                    purifyTotalAmount = purifyBaseAmount;
            }
            else
                purifyTotalAmount = purifyBaseAmount + (this.PurifyCounter(checkConditionToBeCastedOrPreview) * purifyMultiplier);

            return purifyTotalAmount;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // With the delay on, the coroutine is queued and the game switches to the actions
            // queue state, so the purify lands vfxDelay seconds after the VFX spawn; otherwise
            // everything happens inside this call.
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && this.enableVFXDelay)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(this.CastTargetAmountVFXDelay(target, amount, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                this.BeforePurify(source);
                // vfxOnSource chooses whether the VFX spawns at the source or at the target.
                base.SpawnVFX(base.GetVFXOwnerPosition(vfxOnSource ? source : target), 6f);
                this.SpawnSecondVFX(6f);

                if (IsVFXEnabled())
                    PlaySFX();

                DefaultSingleTargetCast(target, amount, source);
            }
        }

        IEnumerator CastTargetAmountVFXDelay(GameObject target, int amount, GameObject source)
        {
            this.BeforePurify(source);
            base.SpawnVFX(base.GetVFXOwnerPosition(vfxOnSource ? source : target), 6f);
            this.SpawnSecondVFX(6f);

            if (IsVFXEnabled())
                PlaySFX();

            yield return new WaitForSeconds(vfxDelay);

            DefaultSingleTargetCast(target, amount, source);
        }

        void DefaultSingleTargetCast(GameObject target, int amount, GameObject source)
        {
            // amount goes through PurifyAmount here, where it is the multiplier unless
            // fixedPurifyMultiplier is set.
            purifyCorruptAction.CastTargetAmount(target, PurifyAmount(amount), source);
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            AfterPurify(source);
        }

        /// <summary>
        /// Hooks for subclasses; each cast path calls BeforePurify before the wrapped cast and
        /// AfterPurify after it, including the delayed coroutine.
        /// </summary>
        protected virtual void BeforePurify(GameObject source) { }

        protected virtual void AfterPurify(GameObject source) { }

        public override void CastTarget(GameObject target, GameObject source)
        {
            this.CastTargetAmount(target, PurifyAmount(0), source);
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            this.BeforePurify(source);
            // The wrapped area cast happens before the VFX spawn, with one VFX per target unless
            // vfxOnSource is set.
            purifyCorruptAction.AreaCastTargetAmount(targets, PurifyAmount(amount), source);

            if (vfxOnSource)
                base.SpawnVFX(base.GetVFXOwnerPosition(source), 6f);
            else
            {
                for (int i = 0; i < targets.Count; i++)
                    base.SpawnVFX(base.GetVFXOwnerPosition(targets[i]), 6f);

            }

            if (IsVFXEnabled())
                PlaySFX();

            AfterPurify(source);
        }


        public override void AreaCastTarget(List<GameObject> targets, GameObject source)
        {
            this.AreaCastTargetAmount(targets, this.PurifyAmount(0), source);
        }

        public override void Cast(GameObject source)
        {
            // BeforePurify runs before the amount is computed.
            this.BeforePurify(source);
            purifyCorruptAction.CastAmount(this.PurifyAmount(0), source);
            AfterPurify(source);
        }

        /// <summary>
        /// Passes amount straight to the wrapped action without PurifyAmount, unlike Cast.
        /// </summary>
        public override void CastAmount(int amount, GameObject source)
        {
            this.BeforePurify(source);
            purifyCorruptAction.CastAmount(amount, source);
            AfterPurify(source);
        }
    }
}
