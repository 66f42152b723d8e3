/*
 * Drives a unit's on-screen look: it builds a Spine skeleton from a prefab, plays animations by
 * enum type and runs tint, blink and highlight effects through one shared MaterialPropertyBlock.
 * SpawnSkeletonAnimation must run before the other calls, because it creates the skeleton,
 * renderers, shadow and light that later methods use. It also reapplies the current animationData
 * and unitsMiscData. When animationData is modded, a plain SpriteRenderer replaces the skeleton,
 * and every material setter, animation and blink routes to that renderer instead. At most one
 * animation coroutine is tracked at a time, in animationCoroutine together with the MonoBehaviour
 * that started it, so a later forced play can stop it on the right owner.
 */
using System;
using UnityEngine;
using FMODUnity;
using NaughtyAttributes;
using System.Collections;
using GalreNia.Variables;
using System.Collections.Generic;
using UnityEngine.Events;
using Spine.Unity;
using GalreNia;
using Astrea.Utilities;

namespace Astrea
{
    public class SpriteControl : MonoBehaviour
    {
        /// <summary>
        /// Cycle length and cycle count handed to the renderer's BlinkRenderer for the Blink
        /// effect.
        /// </summary>
        [Header("Blink")]
        [SerializeField] private FloatReference blinkCycleDurationFloatReference;
        [SerializeField] private IntReference cyclesIntReference;

        [Header("Purify Tint Animation")]
        [SerializeField] private AnimationCurveReference purifyTintCurveReference;
        [SerializeField] private FloatReference purifyDurationFloatReference;
        /// <summary>
        /// Not read by any of the methods shown here.
        /// </summary>
        private Color purifyTintColor = new Color(0.37f, 0.33f, 0.66f, 1);

        [Header("Corrupt Tint Animation")]
        [SerializeField] private FloatReference corruptBlinkCycleDurationFloatReference;
        [SerializeField] private IntReference corruptCyclesIntReference;
        /// <summary>
        /// Tint target for BlinkRendererColor, which both the Purify and the Corrupt effect run,
        /// paired with the corrupt cycle duration and count.
        /// </summary>
        private Color corruptTintColor = new Color(0.43f, 0.13f, 0.14f, 1);

        [Header("Skeleton Animation")]
        [SerializeField] protected GameObject skeletonPrefab;

        /// <summary>
        /// Guards OnMouseOver so the highlight properties are written once per hover rather than
        /// every frame; ResetOutlineBrightness clears it.
        /// </summary>
        protected bool highlighted;

        protected Transform skeletonTransform;
        public Transform SkeletonTransform => skeletonTransform;
        protected SkeletonAnimation animationSkeleton;
        private Vector3 defaultAnimationSkeletonPosition;
        public Transform AnimationSkeletonTransform => animationSkeleton.transform;
        protected MeshRenderer skeletonMeshRenderer;
        protected SpriteRenderer lightSprite;
        private Vector3 defaultLightPosition;
        private Vector3 defaultLightScale;
        protected SpriteRenderer shadowSprite;
        private Vector3 defaultShadowScaling;
        protected AnimationData animationData;
        protected UnitsMiscData unitsMiscData;
        protected bool enableUnitsMiscData;

        /// <summary>
        /// Non-null while a tracked animation runs; the play methods that are not forced refuse to
        /// start while it is set.
        /// </summary>
        protected Coroutine animationCoroutine;
        /// <summary>
        /// Records which behaviour started animationCoroutine, because StopCoroutine only works on
        /// the MonoBehaviour that started the coroutine.
        /// </summary>
        private MonoBehaviour animationCoroutineOwner;
        protected Coroutine visualEffectCoroutine;

        /// <summary>
        /// Shared by every material setter and blink routine, so values set by one, such as the
        /// highlight, stay in the block that the others write.
        /// </summary>
        public MaterialPropertyBlock materialPropertyBlock;

        [Header("Mods")]
        [SerializeField] private bool enableModdedSpritePrefab;
        [SerializeField, HideIf("enableModdedSpritePrefab")] private GameObject moddedSpritePrefab;
        protected SpriteRenderer moddedSpriteRenderer;

        /// <summary>
        /// Creates the property block before any other method can use it.
        /// </summary>
        protected virtual void Awake()
        {
            materialPropertyBlock = new MaterialPropertyBlock();
        }

        /// <summary>
        /// Instantiates the prefab only on the first call and caches its parts and default
        /// transforms. Later calls reuse them and only reapply data, so animationData, and
        /// unitsMiscData when enabled, must be assigned before each call.
        /// </summary>
        protected virtual void SpawnSkeletonAnimation()
        {
            if (animationSkeleton == null)
            {
                skeletonTransform = Instantiate(skeletonPrefab).transform;

                animationSkeleton = skeletonTransform.GetComponentInChildren<SkeletonAnimation>();
                skeletonMeshRenderer = animationSkeleton.GetComponent<MeshRenderer>();
                // Depends on the prefab layout: child 1 must hold the shadow SpriteRenderer and
                // child 2 the light.
                shadowSprite = skeletonTransform.GetChild(1).GetComponent<SpriteRenderer>();
                lightSprite = skeletonTransform.GetChild(2).GetComponent<SpriteRenderer>();

                // These defaults are captured once, so resets in CheckUnitsMiscData, CheckShadow
                // and CheckLight return to the prefab's own values and not to an earlier custom
                // override.
                defaultLightPosition = lightSprite.transform.localPosition;
                defaultLightScale = lightSprite.transform.localScale;

                defaultAnimationSkeletonPosition = animationSkeleton.transform.localPosition;
                defaultShadowScaling = shadowSprite.transform.localScale;
            }

            // Applied on every call, so a reused skeleton is also scaled to a quarter of its
            // prefab size.
            skeletonTransform.localScale = Vector3.one * 0.25f;

            // A non-modded unit gets its skeleton data swapped in and reinitialised; a modded unit
            // gets the sprite child created instead.
            if (!animationData.Modded)
            {
                animationSkeleton.skeletonDataAsset = animationData.SkeletonDataAsset;
                animationSkeleton.ClearState();
                animationSkeleton.Initialize(true);
            }
            else
                CheckSpawnModdedSpriteRendererPrefab();

            // Exactly one of the skeleton and the modded sprite is left active, matching the
            // renderer the material setters pick.
            animationSkeleton.gameObject.SetActive(!animationData.Modded);

            if (moddedSpriteRenderer != null)
                moddedSpriteRenderer.gameObject.SetActive(animationData.Modded);

            // Runs after the renderer is chosen, because the setters read animationData.Modded to
            // decide which renderer receives the block.
            InitializeMaterialProperties();
            CheckUnitsMiscData();

            // A Starting animation is used as the looping entry state when the data has one,
            // otherwise Idle; both are forced, so they replace any running animation.
            if (animationData.HasAnimation(AnimationType.Starting))
                PlayAnimationForced(AnimationType.Starting, AnimationChangeType.StayInTheNewAnimationLooping);
            else
                PlayAnimationForced(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping);

            CheckShadow();
            CheckLight();
        }

        /// <summary>
        /// Creates the modded sprite once, as a child of the skeleton root so that it follows the
        /// same scale.
        /// </summary>
        private void CheckSpawnModdedSpriteRendererPrefab()
        {
            if (moddedSpriteRenderer == null)
                moddedSpriteRenderer = Instantiate(moddedSpritePrefab, skeletonTransform).GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Resets the tint to white with colour multiplying enabled; subclasses may extend this.
        /// </summary>
        protected virtual void InitializeMaterialProperties()
        {
            SetMaterialColor(Color.white);
            SetMaterialInt("_MultiplyColor", 1);
        }

        /// <summary>
        /// Per-unit overrides for the Spine object's local position and scale. Each one falls back
        /// to the cached default position or to unit scale when it is disabled, or when misc data
        /// is off altogether.
        /// </summary>
        private void CheckUnitsMiscData()
        {
            if (enableUnitsMiscData)
            {
                if (unitsMiscData.EnableCustomSpinePosition)
                    animationSkeleton.transform.localPosition = unitsMiscData.CustomSpineGameObjectPosition;
                else
                    animationSkeleton.transform.localPosition = defaultAnimationSkeletonPosition;

                if (unitsMiscData.EnableCustomSpineScaling)
                    animationSkeleton.transform.localScale = unitsMiscData.CustomSpineGameObjectScaling;
                else
                    animationSkeleton.transform.localScale = Vector3.one;
            }
            else
            {
                animationSkeleton.transform.localPosition = defaultAnimationSkeletonPosition;
                animationSkeleton.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Turns the shadow on or off and scales it from misc data, falling back to the prefab
        /// scale.
        /// </summary>
        private void CheckShadow()
        {
            if (enableUnitsMiscData)
            {
                shadowSprite.gameObject.SetActive(!unitsMiscData.DisableShadowSprite);
                shadowSprite.transform.localScale = unitsMiscData.EnableCustomShadowScaling ? unitsMiscData.CustomShadowScaling : defaultShadowScaling;
            }
            else
            {
                shadowSprite.gameObject.SetActive(true);
                shadowSprite.transform.localScale = defaultShadowScaling;
            }

            // Alpha is restored on every spawn, so a fade applied earlier does not carry over to a
            // reused skeleton.
            shadowSprite.SetAlpha(1);
        }

        /// <summary>
        /// A disabled light is hidden through alpha 0 and not deactivated, and its transform is
        /// left as it was.
        /// </summary>
        private void CheckLight()
        {
            if (enableUnitsMiscData)
            {
                lightSprite.SetAlpha(unitsMiscData.DisableLight ? 0 : 1);

                if (!unitsMiscData.DisableLight)
                {
                    if (unitsMiscData.EnableCustomLightPosition)
                        lightSprite.transform.localPosition = unitsMiscData.CustomLightLightPosition;
                    else
                        lightSprite.transform.localPosition = defaultLightPosition;

                    if (unitsMiscData.EnableCustomLightScale)
                        lightSprite.transform.localScale = unitsMiscData.CustomLightScale;
                    else
                        lightSprite.transform.localScale = defaultLightScale;
                }
            }
            else
            {
                lightSprite.SetAlpha(1);
                lightSprite.transform.localPosition = defaultLightPosition;
                lightSprite.transform.localScale = defaultLightScale;
            }
        }

        /// <summary>
        /// Non-forced play: it does nothing while a tracked animation is still running or when the
        /// data lacks the type. The coroutine runs on this component, so disabling the object ends
        /// it.
        /// </summary>
        public void PlayAnimation(AnimationType animationType, AnimationChangeType animationChangeType = AnimationChangeType.ReturnToPrevious, System.Action callback = null)
        {
            if (animationCoroutine == null)
            {
                if (!HasAnimation(animationType))
                    return;

                animationCoroutineOwner = this;
                animationCoroutine = StartCoroutine(InnerPlayAnimation(animationType, animationChangeType, callback));
            }
        }

        /// <summary>
        /// Yieldable form of PlayAnimation: the caller waits until the animation and its return
        /// step have finished.
        /// </summary>
        protected IEnumerator PlayAnimationCoroutine(AnimationType animationType, AnimationChangeType animationChangeType = AnimationChangeType.ReturnToPrevious, System.Action callback = null)
        {
            if (HasAnimation(animationType) && animationCoroutine == null)
            {
                animationCoroutineOwner = this;
                animationCoroutine = StartCoroutine(InnerPlayAnimation(animationType, animationChangeType, callback));
                yield return animationCoroutine;
            }
        }

        /// <summary>
        /// Skips the play while the check animation is current, for example to avoid cutting into a
        /// hit reaction.
        /// </summary>
        public void PlayAnimationIfSpecificAnimationIsNotPlaying(AnimationType animationType, AnimationType animationTypeToCheck, AnimationChangeType animationChangeType = AnimationChangeType.ReturnToPrevious, System.Action callback = null)
        {
            if (IsAnimationPlaying(animationTypeToCheck))
                return;

            PlayAnimation(animationType, animationChangeType, callback);
        }

        /// <summary>
        /// Compares the enum's name with the skeleton's current animation name, so this only
        /// matches when the Spine animation carries exactly the enum's name.
        /// </summary>
        public bool IsAnimationPlaying(AnimationType animationTypeToCheck)
        {
            return animationTypeToCheck.ToString() == animationSkeleton.AnimationName;
        }

        public void PlayAnimationForcedIfSpecificAnimationIsNotPlaying(AnimationType animationType, AnimationType animationTypeToCheck, AnimationChangeType animationChangeType = AnimationChangeType.ReturnToPrevious, System.Action callback = null)
        {
            if (IsAnimationPlaying(animationTypeToCheck))
                return;

            PlayAnimationForced(animationType, animationChangeType, callback);
        }

        /// <summary>
        /// Any one match among the check types cancels the play.
        /// </summary>
        public void PlayAnimationForcedIfSpecificAnimationIsNotPlaying(AnimationType animationType, AnimationType[] animationTypeToChecks, AnimationChangeType animationChangeType = AnimationChangeType.ReturnToPrevious, System.Action callback = null)
        {
            for (int i = 0; i < animationTypeToChecks.Length; i++)
            {
                if (IsAnimationPlaying(animationTypeToChecks[i]))
                    return;
            }

            PlayAnimationForced(animationType, animationChangeType, callback);
        }

        /// <summary>
        /// Interrupts whatever tracked animation is running, without waiting for it, then starts
        /// the new one.
        /// </summary>
        public void PlayAnimationForced(AnimationType animationType, AnimationChangeType animationChangeType = AnimationChangeType.ReturnToPrevious, System.Action callback = null)
        {
            if (!HasAnimation(animationType))
                return;

            StopAnimationCoroutine();

            // Runs on CoroutineHandler instead of this component, so the animation outlives this
            // object being disabled. The previous animation is stopped on whichever behaviour
            // started it.
            animationCoroutineOwner = CoroutineHandler.Instance;
            animationCoroutine = CoroutineHandler.Instance.StartCoroutine(InnerPlayAnimation(animationType, animationChangeType, callback));
        }

        /// <summary>
        /// animationCoroutine is not cleared here; every caller overwrites it right afterwards.
        /// </summary>
        private void StopAnimationCoroutine()
        {
            if (animationCoroutine != null && animationCoroutineOwner != null)
                animationCoroutineOwner.StopCoroutine(animationCoroutine);
        }

        /// <summary>
        /// Forced and yieldable, but owned by this component, so unlike PlayAnimationForced it
        /// stops when this object is disabled.
        /// </summary>
        public IEnumerator PlayAnimationForcedCoroutine(AnimationType animationType, AnimationChangeType animationChangeType = AnimationChangeType.ReturnToPrevious, System.Action callback = null)
        {
            if (HasAnimation(animationType))
            {
                StopAnimationCoroutine();

                animationCoroutineOwner = this;
                animationCoroutine = StartCoroutine(InnerPlayAnimation(animationType, animationChangeType, callback));
                yield return animationCoroutine;
            }
        }

        /// <summary>
        /// Forced play hosted on a MonoBehaviour the caller supplies, so the caller controls the
        /// coroutine's lifetime.
        /// </summary>
        public void PlayAnimationForcedCoroutine(MonoBehaviour mono, AnimationType animationType, AnimationChangeType animationChangeType = AnimationChangeType.ReturnToPrevious, System.Action callback = null)
        {
            if (HasAnimation(animationType))
            {
                StopAnimationCoroutine();

                // The caller's MonoBehaviour owns the coroutine, so it is recorded as the owner
                // that later stops it.
                animationCoroutineOwner = mono;
                animationCoroutine = mono.StartCoroutine(InnerPlayAnimation(animationType, animationChangeType, callback));
            }
        }

        /// <summary>
        /// Every play method checks this first, so a type missing from the data never starts a
        /// coroutine.
        /// </summary>
        public bool HasAnimation(AnimationType animationType)
            => animationData.HasAnimation(animationType);

        public float GetAnimationDuration(AnimationType animationType)
            => animationData.GetAnimationDuration(animationType);

        /// <summary>
        /// Shared body of every play method. The change type decides what follows the new
        /// animation: the animation that played before it, Idle, or staying in the new one. When it
        /// finishes it clears animationCoroutine and then runs the callback.
        /// </summary>
        protected IEnumerator InnerPlayAnimation(AnimationType animationType, AnimationChangeType animationChangeType, System.Action callback = null)
        {
            Spine.TrackEntry track = null;

            // Modded units only swap the sprite and texture for the type and do not wait, so the
            // callback runs on the same frame.
            if (animationData.Modded)
            {
                moddedSpriteRenderer.sprite = animationData.GetModdedSpriteByType(animationType);
                moddedSpriteRenderer.material.SetTexture("_MainTex", moddedSpriteRenderer.sprite.texture);
            }
            else if (animationChangeType == AnimationChangeType.ReturnToPrevious)
            {
                // The name must be read before SetAnimation replaces the track, or the animation
                // to return to would be lost.
                string previousAnimation = animationSkeleton.AnimationName;

                track = animationSkeleton.state.SetAnimation(0, animationData.GetAnimationByType(animationType), false);
                // Spine's completion wait, which for a track set to loop fires at the end of each
                // loop pass, letting the looping branch finish after its first cycle.
                yield return new WaitForSpineAnimationComplete(track);

                animationSkeleton.state.SetAnimation(0, previousAnimation, true);
            }
            else if (animationChangeType == AnimationChangeType.ReturnToIdleAnimation)
            {
                track = animationSkeleton.state.SetAnimation(0, animationData.GetAnimationByType(animationType), false);
                yield return new WaitForSpineAnimationComplete(track);

                animationSkeleton.state.SetAnimation(0, animationData.GetAnimationByType(AnimationType.Idle), true);
            }
            else if (animationChangeType == AnimationChangeType.StayInTheNewAnimationLooping || animationChangeType == AnimationChangeType.StayInTheNewAnimationNotLooping)
            {
                bool loop = animationChangeType == AnimationChangeType.StayInTheNewAnimationLooping;

                track = animationSkeleton.state.SetAnimation(0, animationData.GetAnimationByType(animationType), loop);
                yield return new WaitForSpineAnimationComplete(track);
            }

            // Cleared before the callback, so a callback that starts another animation is not
            // refused as busy.
            animationCoroutine = null;

            callback?.Invoke();
        }

        /// <summary>
        /// Track 0 is the only track the play methods use.
        /// </summary>
        public Spine.TrackEntry GetCurrentTrackEntry()
            => animationSkeleton.state.GetCurrent(0);

        /// <summary>
        /// No-op for modded units, which have no Spine track.
        /// </summary>
        public void SetMixDuration(float mixDuration)
        {
            if (!animationData.Modded)
                GetCurrentTrackEntry().MixDuration = mixDuration;
        }

        /// <summary>
        /// Runs on CoroutineHandler so the effect survives this object being disabled;
        /// visualEffectCoroutine is set only inside the inner routine.
        /// </summary>
        public void PlayVisualEffect(VisualEffectType effectType)
        {
            if (visualEffectCoroutine == null)
                CoroutineHandler.Instance.StartCoroutine(InnerPlayVisualEffect(effectType));
        }

        private IEnumerator InnerPlayVisualEffect(VisualEffectType effectType)
        {
            switch (effectType)
            {
                case VisualEffectType.Blink:
                    // Storing and yielding the routine in one statement marks the effect as
                    // running until the blink completes.
                    yield return visualEffectCoroutine = CoroutineHandler.Instance.StartCoroutine(BlinkRenderer());
                    break;
                case VisualEffectType.Purify:
                    // Colour multiplying is switched on before the tint blink so the tint shows on
                    // the material.
                    SetMaterialInt("_MultiplyColor", 1);
                    yield return visualEffectCoroutine = CoroutineHandler.Instance.StartCoroutine(BlinkRendererColor());
                    break;
                case VisualEffectType.Corrupt:
                    SetMaterialInt("_MultiplyColor", 1);
                    yield return visualEffectCoroutine = CoroutineHandler.Instance.StartCoroutine(BlinkRendererColor());
                    break;
            }

            // Frees the slot so that the next PlayVisualEffect call can run.
            visualEffectCoroutine = null;
        }

        public void OnClick()
        {
            ResetOutlineBrightness();
        }

        /// <summary>
        /// Schedules the Blink effect through InvokeAlternatives with a count of 7 on
        /// CoroutineHandler.
        /// </summary>
        public void OnBlink()
        {
            InvokeAlternatives.InvokeAfterMultipleFrames(CoroutineHandler.Instance, 7, () => PlayVisualEffect(VisualEffectType.Blink), false);
        }

        public virtual void OnReceivePurify()
        {
            PlayVisualEffect(VisualEffectType.Purify);
        }

        public virtual void OnReceiveCorruption()
        {
            PlayVisualEffect(VisualEffectType.Corrupt);
        }

        public virtual void OnReceiveFatalDamage()
        {
        }

        /// <summary>
        /// Sets highlight alpha and greyscale blend to 1; ResetOutlineBrightness sets both back to
        /// 0.
        /// </summary>
        public virtual void OnMouseOver()
        {
            if (!highlighted)
            {
                SetMaterialFloat("_HighlightTexAlpha", 1);
                SetMaterialFloat("_GrayScaleBlend", 1);

                highlighted = true;
            }
        }

        public virtual void OnMouseExit()
        {
            ResetOutlineBrightness();
        }

        protected virtual void ResetOutlineBrightness()
        {
            highlighted = false;

            SetMaterialFloat("_HighlightTexAlpha", 0);
            SetMaterialFloat("_GrayScaleBlend", 0);
        }

        /// <summary>
        /// Routes the property through the shared block to whichever renderer is active for the
        /// current data.
        /// </summary>
        private void SetMaterialInt(string property, int value)
        {
            if (animationData.Modded)
                moddedSpriteRenderer.SetRendererInt(materialPropertyBlock, property, value);
            else
                skeletonMeshRenderer.SetRendererInt(materialPropertyBlock, property, value);
        }

        private void SetMaterialFloat(string property, float value)
        {
            if (animationData.Modded)
                moddedSpriteRenderer.SetRendererFloat(materialPropertyBlock, property, value);
            else
                skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, property, value);
        }

        private void SetMaterialColor(Color color)
        {
            if (animationData.Modded)
                moddedSpriteRenderer.SetRendererColor(materialPropertyBlock, color);
            else
                skeletonMeshRenderer.SetRendererColor(materialPropertyBlock, color);
        }

        /// <summary>
        /// Alternates the renderer between 1 and 0 using the configured cycle duration and count;
        /// for example, 0.1 and 3 give three cycles of 0.1 each.
        /// </summary>
        private IEnumerator BlinkRenderer()
        {
            if (animationData.Modded)
                return moddedSpriteRenderer.BlinkRenderer(materialPropertyBlock, 1, 0, blinkCycleDurationFloatReference.Value, cyclesIntReference.Value);

            return skeletonMeshRenderer.BlinkRenderer(materialPropertyBlock, 1, 0, blinkCycleDurationFloatReference.Value, cyclesIntReference.Value);
        }

        /// <summary>
        /// Blinks between white and corruptTintColor on the active renderer, using the corrupt
        /// timing values.
        /// </summary>
        private IEnumerator BlinkRendererColor()
        {
            if (animationData.Modded)
                return moddedSpriteRenderer.BlinkRendererColor(materialPropertyBlock, Color.white, corruptTintColor, corruptBlinkCycleDurationFloatReference.Value, corruptCyclesIntReference.Value);

            return skeletonMeshRenderer.BlinkRendererColor(materialPropertyBlock, Color.white, corruptTintColor, corruptBlinkCycleDurationFloatReference.Value, corruptCyclesIntReference.Value);
        }
    }
}
