/*
 * Effect-based purify action whose counter is the soul heat counter times half the effect counter,
 * rounded up. CastTarget either queues a coroutine that flies a fire trail from the source to the
 * target before purifying, or purifies at once when VFX are off. Both paths run BeforePurify first
 * and end in DefaultSingleTargetCast with an amount of 0, which then goes through the inherited
 * PurifyAmount formula.
 */
namespace Astrea.BattleActions
{
    using NaughtyAttributes;
    using GalreNia;
    using System.Collections;
    using UnityEngine;

    [CreateAssetMenu(fileName = "FieryProjectionAction", menuName = "Data/Battle/Battle Actions/Sothis/FieryProjection Action")]
    public class FieryProjectionAction : PurifyEffectAmountAction
    {
        [Header("Soul Heat")]
        [SerializeField] SoulHeat soulHeat;

        [Header("VFX Animation")]
        [SerializeField] AnimationCurve fireTrailAnimationCurve;
        [SerializeField] AnimationCurve fireTrailAnimationHeightCurve;
        [SerializeField] float fireTrailAnimationHeight;

        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            // Example: soul heat 3 and an effect counter of 5 give 3 * ceil(2.5) = 9; an effect
            // counter of 1 still gives a factor of 1, and soul heat 0 gives 0.
            return this.soulHeat.SoulHeatCounter * Mathf.CeilToInt(base.PurifyCounter(checkConditionToBeCastedOrPreview) / 2.0f);
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
            {
                // The purify runs inside the queued coroutine, only after the trail has finished
                // its flight.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(this.CastTargetAmountVFXDelay(target, 0, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                this.BeforePurify(source);
                this.DefaultSingleTargetCast(target, 0, source);
            }
        }

        IEnumerator CastTargetAmountVFXDelay(GameObject target, int amount, GameObject source)
        {
            this.BeforePurify(source);
            this.PlaySFX();
            GameObject trailVFX = this.GetVFX(this.GetVFXOwnerPosition(source));
            ParticleEmissionController particleEmissionController = trailVFX.GetComponent<ParticleEmissionController>();
            particleEmissionController.SetActive(true);

            Vector3 startPosition = trailVFX.transform.position;
            Vector3 targetPosition = this.GetVFXOwnerPosition(target);

            yield return ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(CoroutineUtility.CurveRoutine(vfxDelay, this.fireTrailAnimationCurve,
                (t, v) =>
                {
                    // Progress v from the curve moves the trail along the line, while the height
                    // curve, evaluated at raw time t and scaled by fireTrailAnimationHeight, lifts
                    // it into an arc.
                    trailVFX.transform.position = Vector3.Lerp(startPosition, targetPosition, v) + Vector3.up * fireTrailAnimationHeight * fireTrailAnimationHeightCurve.Evaluate(t);
                }));

            // Emission is turned off first, and the trail goes back to the pool after a 3 second
            // delay.
            particleEmissionController.SetActive(false);
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(trailVFX, 3f);
            this.SpawnSecondVFX(this.GetVFXOwnerPosition(target), 3f);

            this.DefaultSingleTargetCast(target, amount, source);
        }

        /// <summary>
        /// Mirrors the private base helper: purifies the target with PurifyAmount(amount), checks
        /// the auto-cancel, then runs AfterPurify, which here is PurifyEffectAmountAction's effect
        /// handling.
        /// </summary>
        void DefaultSingleTargetCast(GameObject target, int amount, GameObject source)
        {
            this.purifyCorruptAction.CastTargetAmount(target, base.PurifyAmount(amount), source);
            base.CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            AfterPurify(source);
        }
    }
}
