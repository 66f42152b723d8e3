/*
 * Animates two arrays of Spine skeletons, left and right: a skill animation, then idle, with sound
 * and VFX when sentinels are spawned, and a shake, die animation and fade on purification. Which
 * array plays on a spawn depends on the order of the shared CurrentCorruptedAnimals list. As an
 * EnemyEnvironment, the object can also be destroyed through the base class's store call.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using FMODUnity;
using GalreNia;

namespace Astrea
{
    public class CorruptedAssemblerElevators : EnemyEnvironment
    {
        [Header("Spine")]
        [SerializeField] private SkeletonAnimation[] skeletonAnimationsLeft;
        [SerializeField] private SkeletonAnimation[] skeletonAnimationsRight;
        [SerializeField] private SkeletonDataAsset skeletonDataAsset;
        [SerializeField, SpineAnimation(dataField: "SkeletonDataAsset")] private string skill;
        [SerializeField, SpineAnimation(dataField: "SkeletonDataAsset")] private string idle;
        [SerializeField, SpineAnimation(dataField: "SkeletonDataAsset")] private string die;

        /// <summary>
        /// Seconds between the start of shaking and the die animation on purification.
        /// </summary>
        [SerializeField] private float delayToStartPurifiedSpineAnimation;

        [Header("Defeated Animation")]
        [SerializeField] private float defeatedSpineAnimationDefaultMixDuration = 2.4f;
        [SerializeField] private float shakeAmount;
        
        [Header("Assets")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("SFX")]
        [SerializeField] private EventReference fabricatingSentinelsSFX;

        [Header("VFX")]
        [SerializeField] private GameObject fabricateSentinelsVFX;

        public void OnSpawnSentinels()
        {
            currentCorruptedAnimals.GetCorruptionSource().GetComponent<SpriteControl>().PlayAnimationForced(AnimationType.Skill, AnimationChangeType.ReturnToPrevious);

            var corruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals;

            // The fabrication sound plays only while fewer than three animals are active.
            if(corruptedAnimals.Count < 3)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(fabricatingSentinelsSFX);
            }
            
            // With one active animal both sides animate; otherwise the right side plays when the
            // corruption source is not at index 0 and the left when it is, e.g. [source, minion]
            // animates the left.
            if (corruptedAnimals.Count == 1)
            {
                StartCoroutine(SpawnSentinelsCoroutine(skeletonAnimationsLeft));
                StartCoroutine(SpawnSentinelsCoroutine(skeletonAnimationsRight));
            }
            else
            {   
                if (currentCorruptedAnimals.activeCorruptedAnimals[0] != currentCorruptedAnimals.GetCorruptionSource())
                {
                    StartCoroutine(SpawnSentinelsCoroutine(skeletonAnimationsRight));
                }
                else
                {
                    StartCoroutine(SpawnSentinelsCoroutine(skeletonAnimationsLeft));
                }
            }
        }

        private IEnumerator SpawnSentinelsCoroutine(SkeletonAnimation[] skeletonAnimations)
        {
            TrackEntry trackEntry = null;

            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
            {
                // The VFX spawns at the first skeleton's position, and only when VFX are enabled.
                ReferenceSingleton<VFXHandler>.Instance.GetVFX(fabricateSentinelsVFX, skeletonAnimations.First().transform.position, 6);
            }

            for (int i = 0; i < skeletonAnimations.Length; i++)
            {
                trackEntry = skeletonAnimations[i].state.SetAnimation(0, skill, false);
            }

            // Only the last skeleton's track entry is awaited; all were started on the same frame
            // with the same animation.
            yield return new WaitForSpineAnimationComplete(trackEntry);

            for (int i = 0; i < skeletonAnimations.Length; i++)
            {
                skeletonAnimations[i].state.SetAnimation(0, idle, false);
            }
        }

        public void OnCorruptedAssemblerPurified()
        {
            StartCoroutine(PlayDieAnimation(skeletonAnimationsLeft));
            StartCoroutine(PlayDieAnimation(skeletonAnimationsRight));
        }

        private IEnumerator PlayDieAnimation(SkeletonAnimation[] skeletonAnimations)
        {
            // E.g. a 0.5 s delay plus the default 2.4 s mix gives 2.9 s of shaking, and a fade of
            // the same length that begins after the delay.
            float shakeDuration = delayToStartPurifiedSpineAnimation + defeatedSpineAnimationDefaultMixDuration;
            for (int i = 0; i < skeletonAnimations.Length; i++)
            {            
                CoroutineUtility.ShakeRoutine(this, skeletonAnimations[i].transform, shakeDuration, shakeAmount);
            }

            yield return new WaitForSeconds(delayToStartPurifiedSpineAnimation);

            for (int i = 0; i < skeletonAnimations.Length; i++)
            {
                skeletonAnimations[i].state.SetAnimation(0, die, false);
                // GetCurrent(0) is the entry SetAnimation just set on track 0, so the mix override
                // applies to the die animation.
                skeletonAnimations[i].state.GetCurrent(0).MixDuration = defeatedSpineAnimationDefaultMixDuration;

                MeshRenderer skeletonMeshRenderer = skeletonAnimations[i].GetComponent<MeshRenderer>();
                // Each skeleton gets its own property block, so the alpha change stays per
                // renderer without editing the shared material.
                MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
                StartCoroutine(CoroutineUtility.CurveRoutine(shakeDuration, (t, v) =>
                {
                    // Fades _EffectTexAlpha from 1 to 0 as v rises from 0 to 1; Mathf.Lerp clamps
                    // v to that range.
                    skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, "_EffectTexAlpha", Mathf.Lerp(1f, 0f, v));  
                }));
            }
        }
    }
}
