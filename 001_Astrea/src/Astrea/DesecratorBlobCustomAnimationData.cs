/*
 * Swaps the Desecrator Blob's looping idle as its over-corruption rises through quarter, half and
 * three-quarter bands. Each swap happens after a short delay and plays a bubble-inflating sound.
 * On over-corruption it spawns an instability VFX and plays Die.
 */
namespace Astrea
{
    using FMODUnity;
    using GalreNia;
    using UnityEngine;

    [CreateAssetMenu(fileName = "DesecratorBlobCustomAnimationData", menuName = "Data/Animation/DesecratorBlobCustomAnimationData")]
    public class DesecratorBlobCustomAnimationData : CustomAnimationData
    {
        [SerializeField] float delayToPlayAnimation = 0.5f;

        [SerializeField] EventReference bubbleInflatingSFX = default;

        [SerializeField] GameObject instabilityInVFX = default;

        /// <summary>
        /// Expects CorruptedAnimalCorruptionStats, because the result of the as-cast is used
        /// directly. The bands are [0.25, 0.5) for IdleQuarterHP, [0.5, 0.75) for IdleHalfHP and
        /// [0.75, 1.0] for IdleAlmostDead; below 0.25 nothing changes. For example, 0.6 schedules
        /// IdleHalfHP after delayToPlayAnimation, which defaults to 0.5 seconds.
        /// </summary>
        public override void OnReceiveCorruption(SpriteControl spriteControl, CorruptionStats corruptionStats, AnimationData animationData)
        {
            float percentage = (corruptionStats as CorruptedAnimalCorruptionStats).GetOverCorruptionPercentage();
            if (percentage >= 0.25f && percentage < 0.50f)
            {
                // The playing check happens when corruption arrives, not when the delayed callback
                // runs. It skips scheduling once that idle is already playing.
                if (!spriteControl.IsAnimationPlaying(AnimationType.IdleQuarterHP))
                {
                    ReferenceSingleton<CoroutineHandler>.Instance.Invoke(delayToPlayAnimation, () =>
                    {
                        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(bubbleInflatingSFX);

                        spriteControl.PlayAnimationForced(AnimationType.IdleQuarterHP, AnimationChangeType.StayInTheNewAnimationLooping);
                    });
                }
            }
            else if (percentage >= 0.50f && percentage < 0.75f)
            {
                if (!spriteControl.IsAnimationPlaying(AnimationType.IdleHalfHP))
                {
                    ReferenceSingleton<CoroutineHandler>.Instance.Invoke(delayToPlayAnimation, () =>
                    {
                        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(bubbleInflatingSFX);

                        spriteControl.PlayAnimationForced(AnimationType.IdleHalfHP, AnimationChangeType.StayInTheNewAnimationLooping);
                    });
                }
            }
            else if (percentage >= 0.75f && percentage <= 1.00f)
            {
                if (!spriteControl.IsAnimationPlaying(AnimationType.IdleAlmostDead))
                {
                    ReferenceSingleton<CoroutineHandler>.Instance.Invoke(delayToPlayAnimation, () =>
                    {
                        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(bubbleInflatingSFX);

                        spriteControl.PlayAnimationForced(AnimationType.IdleAlmostDead, AnimationChangeType.StayInTheNewAnimationLooping);
                    });
                }
            }
        }

        /// <summary>
        /// The VFX spawn depends on the VFX setting, but Die is returned either way. The spawn
        /// position is the sprite's position passed through SetZ(80).
        /// </summary>
        public override AnimationType GetCustomOvercorruptAnimationType(SpriteControl spriteControl, EnemySFXData enemySFXData)
        {
            if (VFXHandler.Instance.IsVFXEnabled())
            {
                VFXHandler.Instance.GetVFX(instabilityInVFX, spriteControl.transform.position.SetZ(80), storeDelay: 5.0f);
            }

            return AnimationType.Die;
        }
    }
}
