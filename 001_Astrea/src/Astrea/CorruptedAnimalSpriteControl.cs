/*
 * Drives the on-screen body of a corrupted animal in battle: spawning and resetting its Spine
 * skeleton, attack playback, reactions to corruption and purification, and the defeat sequence.
 * Initialize must run first, because it stores the data assets and skeleton children that every
 * later call reads. On a fatal hit, OnReceiveFatalDamage picks one of three defeat coroutines
 * (flee away, stay in place, vanish) from the animation data. A normal defeat is queued on the
 * GameStateManager's actions queue; a minion defeated alongside its boss runs at once. Each defeat
 * path ends by returning this object to the PoolHandler, except in Astrea's first phase.
 */
using UnityEngine;
using FMODUnity;
using GalreNia.Events;
using System.Collections;
using System;
using GalreNia;

namespace Astrea
{
    public class CorruptedAnimalSpriteControl : SpriteControl
    {
        /// <summary>
        /// Duration and strength of the skeleton shake played on every purify hit in
        /// OnReceivePurify.
        /// </summary>
        [Header("Purified Animation")]
        [SerializeField] private float purifyShakeDuration;
        [SerializeField] private float purifyShakeAmount;

        /// <summary>
        /// Shake strength for both the vanish and the being-purified sequences;
        /// BeingPurifiedAnimationCoroutine can override it per unit.
        /// </summary>
        [Header("Defeated Animation")]
        [SerializeField] private float shakeAmount;

        /// <summary>
        /// Read by BeingPurifiedAnimationCoroutine: the Die animation starts after the delay, and
        /// the shake lasts for the delay plus the mix duration.
        /// </summary>
        [Header("Flee Animation")]
        [SerializeField] private float delayToStartPurifiedSpineAnimation;
        [SerializeField] private float defeatedSpineAnimationDefaultMixDuration;

        /// <summary>
        /// The curve also paces the fade of the broken smoke sprite in
        /// FadeBrokenCompanionSmokeSprite, so changing it alters that fade too.
        /// </summary>
        [Header("Stay Sentinel Animation")]
        [SerializeField] private float staySentinelShakeDuration;
        [SerializeField] private float staySentinelShakeAmount;
        [SerializeField] private AnimationCurve staySentinelShakeCurve;
        /// <summary>
        /// Only its Breaking sound is used, in the stay-in-place sentinel sequence.
        /// </summary>
        [SerializeField] private CompanionSFXData companionSFXData;

        /// <summary>
        /// Upward offset, timing and curve of the jump that starts the flee-away sequence.
        /// </summary>
        [Header("Flee Away Animation")]
        [SerializeField] private float jumpDuration;
        [SerializeField] private AnimationCurve jumpCurve;
        [SerializeField] private float jumpMovementAmount;

        /// <summary>
        /// World-space distance the skeleton moves to the right in LeaveAnimation before it is
        /// disabled.
        /// </summary>
        [SerializeField] private float spawnOutsideScreenAdjustment;
        [SerializeField] private float spawningAndLeavingMovementDuration;
        [SerializeField] private AnimationCurve movementCurve;

        [Header("Vanish Animation")]
        [SerializeField] private float vanishDuration;
        [SerializeField] private AnimationCurve vanishCurve;

        /// <summary>
        /// Not serialized despite the header; Initialize assigns it, and it is passed on to the
        /// animation data's corruption and purify hooks.
        /// </summary>
        [Header("Corrupted Animal Components")]
        private CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats;
        [SerializeField] private CorruptedAnimalCorruptionGauge corruptedAnimalCorruptionGauge;
        [SerializeField] private CorruptedAnimalEffects corruptedAnimalEffects;
        [SerializeField] private UnitsDiceActivation unitsDiceActivation;
        [SerializeField] private UnitDialogue unitDialogue;
        [Header("Current Corrupted Animals")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Boss Defeated")]
        [SerializeField] private VoidEvent OnBossDefeated;

        [Header("SFX")]
        [SerializeField] private EventReference enemyGenericAttackSFX;
        [SerializeField] private EventReference enemyGenericPurifiedSFX;
        [SerializeField] private EventReference enemyGenericPurifiedRunAwaySFX;
        [SerializeField] private EventReference enemyGenericPurifiedVanishSFX;

        [Header("VFX")]
        [SerializeField] private GameObject defeatedVFXPrefab;
        [SerializeField] private GameObject corruptedSentinelDefeatedVFXPrefab;

        [Header("Achievement")]
        [SerializeField] private StellarHasteAchievementData stellarHasteAchievementData;

        [Header("Screenshake")]
        [SerializeField] private FloatFloatEvent OnScreenShake;

        private CorruptedAnimalData corruptedAnimalData;
        public CorruptedAnimalData CorruptedAnimalData => corruptedAnimalData;

        /// <summary>
        /// Fetched by child index 3 of the skeleton transform, so the prefab's child order must
        /// keep this sprite at that slot.
        /// </summary>
        private SpriteRenderer brokenCorruptedCompanionSmokeSprite;

        /// <summary>
        /// Fetched by child index 4 of the skeleton transform; reordering the prefab's children
        /// breaks this lookup.
        /// </summary>
        private ParticleEmissionController particleEmissionControllerCorruptedSentinelBrokenVFX;

        /// <summary>
        /// Reset to null on each Initialize and set only when the misc data spawns an environment
        /// prefab that contains an OrionAstrarium.
        /// </summary>
        private OrionAstrarium orionAstrarium;
        public OrionAstrarium OrionAstrarium => orionAstrarium;

        /// <summary>
        /// When true, a fatal hit only plays the purify VFX and raises the fatal-damage event,
        /// skipping queued setup and any defeat animation.
        /// </summary>
        private bool disablePurifiedAnimationForTutorial = false;

        public void SetDisablePurifiedAnimationForTutorial(bool value)
        {
            disablePurifiedAnimationForTutorial = value;
        }

        /// <summary>
        /// Binds the data assets, then builds the visuals in a fixed order: the skeleton must exist
        /// before the broken-sentinel VFX are looked up under it. When EnableUnitsMiscData is off,
        /// unitsMiscData is cleared to null, and every later misc-data check then takes its
        /// fallback branch.
        /// </summary>
        public void Initialize(CorruptedAnimalData corruptedAnimalData, CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats, bool startBattleInitialize)
        {
            this.corruptedAnimalData = corruptedAnimalData;
            this.corruptedAnimalCorruptionStats = corruptedAnimalCorruptionStats;
            animationData = corruptedAnimalData.AnimationData;

            if (corruptedAnimalData.EnableUnitsMiscData)
            {
                enableUnitsMiscData = true;
                unitsMiscData = corruptedAnimalData.UnitsMiscData;
            }
            else
            {
                enableUnitsMiscData = false;
                unitsMiscData = null;
            }

            SpawnSkeletonAnimation();
            InitializeBrokenCorruptedSentinelVFXs(startBattleInitialize);
            ResetOutlineBrightness();
            CheckEnvironmentPrefab();
        }

        /// <summary>
        /// Runs the base spawn, then moves the skeleton onto this object's position and activates
        /// it, resets the light and dissolve material values, and randomizes the idle frame.
        /// </summary>
        protected override void SpawnSkeletonAnimation()
        {
            base.SpawnSkeletonAnimation();
            InitializeSkeletonTransform();
            InitializeMaterials();
            RandomizeAnimationStartingFrame();
        }

        private void InitializeBrokenCorruptedSentinelVFXs(bool startBattleInitialize)
        {
            // Child indices 3 and 4 here depend on the skeleton prefab's hierarchy.
            brokenCorruptedCompanionSmokeSprite = skeletonTransform.GetChild(3).GetComponent<SpriteRenderer>();

            particleEmissionControllerCorruptedSentinelBrokenVFX = skeletonTransform.GetChild(4).GetComponent<ParticleEmissionController>();

            // At battle start both objects are hidden at once; otherwise the smoke fades out over
            // 0.4 seconds, because a reused unit may still show it from a previous defeat.
            if (startBattleInitialize)
            {
                brokenCorruptedCompanionSmokeSprite.gameObject.SetActive(false);

                particleEmissionControllerCorruptedSentinelBrokenVFX.gameObject.SetActive(false);
            }

            FadeBrokenCompanionSmokeSprite(false, 0.4f);
            particleEmissionControllerCorruptedSentinelBrokenVFX.SetActiveEmissionModule(false);
        }

        private void InitializeSkeletonTransform()
        {
            skeletonTransform.position = transform.position;
            skeletonTransform.gameObject.SetActive(true);
        }

        private void InitializeMaterials()
        {
            lightSprite.material.SetFloat("_TextTween", 0);
            skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, "_DissolveValue", 0f);
        }

        private void RandomizeAnimationStartingFrame()
        {
            // The random start is capped at 90% of the current clip, so units spawned together do
            // not all play the same frame. A 2-second idle starts anywhere from 0 to 1.8 seconds
            // in.
            float maxValue = GetCurrentTrackEntry().Animation.Duration * 0.9f;
            GetCurrentTrackEntry().TrackTime = UnityEngine.Random.Range(0, maxValue);
        }

        /// <summary>
        /// Fades the smoke sprite to full (true) or zero (false) alpha on the shared
        /// CoroutineHandler. The object is activated before a fade-in so the fade is visible, and
        /// deactivated only in the completion callback of a fade-out so it does not pop out early.
        /// </summary>
        public void FadeBrokenCompanionSmokeSprite(bool value, float duration)
        {
            if (value)
            {
                brokenCorruptedCompanionSmokeSprite.gameObject.SetActive(true);
            }

            ReferenceSingleton<CoroutineHandler>.Instance.Run(brokenCorruptedCompanionSmokeSprite.FadeSprite(value ? 1 : 0, duration, staySentinelShakeCurve, () =>
            {
                if (!value)
                {
                    brokenCorruptedCompanionSmokeSprite.gameObject.SetActive(false);
                }
            }));
        }

        /// <summary>
        /// Instantiates the environment prefab only when misc data is enabled and requests it; the
        /// result is null if the prefab has no OrionAstrarium in its children.
        /// </summary>
        private void CheckEnvironmentPrefab()
        {
            orionAstrarium = null;
            if (enableUnitsMiscData)
            {
                if (unitsMiscData.EnableEnvironmentPrefab)
                {
                    orionAstrarium = Instantiate(unitsMiscData.EnvironmentPrefab).GetComponentInChildren<OrionAstrarium>();
                }
            }
        }

        /// <summary>
        /// Swaps the data and animation data without respawning the skeleton, resetting materials
        /// or touching unitsMiscData, which keeps whatever Initialize last set.
        /// </summary>
        public void SetCorruptedAnimalData(CorruptedAnimalData corruptedAnimalData)
        {
            this.corruptedAnimalData = corruptedAnimalData;
            animationData = corruptedAnimalData.AnimationData;
        }

        /// <summary>
        /// The stripe effect texture starts fully visible; TweenStripeEffect later fades it from
        /// this value.
        /// </summary>
        protected override void InitializeMaterialProperties()
        {
            base.InitializeMaterialProperties();
            skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, "_EffectTexAlpha", 1f);
        }

        private void DisableSkeleton()
        {
            skeletonTransform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Picks one of three attack paths and yields until its animation finishes. The custom
        /// attack logic of the animation data is tried first, but on an over-corruption attack only
        /// if the data allows it; a Null result from it falls through to the normal paths.
        /// </summary>
        public IEnumerator PlayAttackAnimation(AnimationType animationType = AnimationType.Attack, Action activateDiceAction = null, bool overCorruption = false)
        {
            bool customAttackAnimationLogic = false;
            if (!overCorruption || animationData.UseCustomAttackAnimationLogicOnOverCorruptionAttack)
            {
                if (animationData.EnableCustomAttackAnimationLogic)
                {
                    AnimationType customAnimationType = animationData.GetCustomAttackAnimationType(this, corruptedAnimalData.EnemySFXData);
                    if (customAnimationType != AnimationType.Null)
                    {
                        customAttackAnimationLogic = true;
                        PlayEnemyActivationVFX();
                        PlayEnemyActivationScreenshake();
                        yield return StartCoroutine(PlayAnimationForcedCoroutine(customAnimationType, AnimationChangeType.ReturnToPrevious, activateDiceAction));
                    }
                }
            }

            // A non-Attack type is an over-corruption animation: it plays, with its optional
            // delayed skill sound, only when the skeleton has that animation. With no such
            // animation this method yields nothing and the dice callback is not passed anywhere.
            if (!customAttackAnimationLogic)
            {
                if (animationType != AnimationType.Attack)
                {
                    if (HasAnimation(animationType))
                    {
                        var enemySFXData = corruptedAnimalData.EnemySFXData;
                        if (enemySFXData && enemySFXData.EnableEnemyOverCorruptAttackSkillSFX)
                        {
                            if (enemySFXData.EnableEnemyOverCorruptAttackSkillDelay)
                            {
                                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, enemySFXData.EnemyOverCorruptAttackSkillDelay, () =>
                                {
                                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemySFXData.EnemyOverCorruptAttackSkillSFX);
                                });
                            }
                            else
                            {
                                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemySFXData.EnemyOverCorruptAttackSkillSFX);
                            }
                        }

                        // By default the skeleton returns to its previous animation afterwards;
                        // the data can keep it on the over-corruption animation instead.
                        AnimationChangeType overCorruptAnimationChangeType = AnimationChangeType.ReturnToPrevious;
                        if (this.animationData.DontReturnToPreviousAnimationAfterOverCorruptAnimation)
                        {
                            overCorruptAnimationChangeType = AnimationChangeType.StayInTheNewAnimationNotLooping;
                        }

                        yield return StartCoroutine(PlayAnimationForcedCoroutine(animationType, overCorruptAnimationChangeType, activateDiceAction));
                    }
                }
                else
                {
                    if (HasAnimation(AnimationType.Attack))
                    {
                        PlayEnemyAttackSFX();
                        PlayEnemyActivationVFX();
                        PlayEnemyActivationScreenshake();

                        // Change type precedence: an explicit custom type from the data, then
                        // looping for the collapsed Astrea, otherwise return to the previous
                        // animation.
                        AnimationChangeType animationChangeType = AnimationChangeType.ReturnToPrevious;   
                        if (corruptedAnimalData.AnimationData.EnableCustomAttackAnimationChangeType)
                        {
                            animationChangeType = corruptedAnimalData.AnimationData.CustomAttackAnimationChangeType;
                        }
                        else if (corruptedAnimalData.AnimationData.CollapsedAstrea)
                        {
                            animationChangeType = AnimationChangeType.StayInTheNewAnimationLooping;
                        }

                        yield return StartCoroutine(PlayAnimationForcedCoroutine(AnimationType.Attack, animationChangeType, activateDiceAction));
                    }
                    else
                    {
                        // Without an Attack animation, the dice activation animation carries the
                        // activateDiceAction callback instead.
                        PlayEnemyAttackSFX();
                        PlayEnemyActivationVFX();
                        PlayEnemyActivationScreenshake(); 
                        yield return StartCoroutine(unitsDiceActivation.ActivationAnimation(activateDiceAction));
                    }
                }
            }
        }

        /// <summary>
        /// With no EnemySFXData the generic attack sound plays at once; otherwise an optional delay
        /// applies to whichever sound DecideWhichSoundToPlayAndPlay then picks, generic or custom.
        /// </summary>
        private void PlayEnemyAttackSFX()
        {
            var sfxData = corruptedAnimalData.EnemySFXData;
            if (sfxData)
            {
                if (sfxData.EnableEnemyAttackDelay)
                {
                    InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, sfxData.EnemyAttackDelay, () =>
                    {
                        DecideWhichSoundToPlayAndPlay();
                    });

                }
                else
                {
                    DecideWhichSoundToPlayAndPlay();
                }
            }
            else
            {
                PlayEnemyGenericAttackSFX();
            }
        }

        private void DecideWhichSoundToPlayAndPlay()
        {
            var sfxData = corruptedAnimalData.EnemySFXData;
            if (sfxData.EnableEnemyAttack)
            {
                sfxData.PlayEnemyAttackSFX();
            }
            else
            {
                PlayEnemyGenericAttackSFX();
            }
        }

        private void PlayEnemyGenericAttackSFX()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemyGenericAttackSFX);
        }

        /// <summary>
        /// unitsMiscData is tested with Unity's object truth check, so it is skipped when
        /// Initialize cleared it; the collapsed Astrea never spawns activation VFX.
        /// </summary>
        private void PlayEnemyActivationVFX()
        {
            if (unitsMiscData)
            {
                if (animationData != null && animationData.CollapsedAstrea)
                {
                    return;
                }

                unitsMiscData.SpawnActivationVFX(transform.position);
            }
        }

        private void PlayEnemyActivationScreenshake()
        {
            if (unitsMiscData)
            {
                unitsMiscData.CheckActivationScreenshake(OnScreenShake);
            }
        }

        /// <summary>
        /// Runs the base reaction, then hands the unit and its corruption stats to the animation
        /// data's own corruption hook.
        /// </summary>
        public override void OnReceiveCorruption()
        {
            base.OnReceiveCorruption();

            animationData.OnReceiveCorruption(this, corruptedAnimalCorruptionStats);
        }

        /// <summary>
        /// The shake always plays; the animation data's purify hook returns true when it has
        /// handled the visual reaction, otherwise the ReceiveDamage animation is used.
        /// </summary>
        public override void OnReceivePurify()
        {
            base.OnReceivePurify();

            CoroutineUtility.ShakeRoutine(this, animationSkeleton.transform, purifyShakeDuration, purifyShakeAmount);
            if (!animationData.OnReceivePurify(this, corruptedAnimalCorruptionStats))
            {
                PlayAnimation(AnimationType.ReceiveDamage);
            }
        }

        /// <summary>
        /// minionDefeatedByBossDefeat marks a minion knocked out by its boss's defeat: its defeat
        /// animation runs immediately instead of being queued, its purify and vanish sounds are
        /// skipped, and its purged effects are not applied. The setup coroutine is queued in both
        /// cases.
        /// </summary>
        public void OnReceiveFatalDamage(bool minionDefeatedByBossDefeat)
        {
            PlayVisualEffect(VisualEffectType.Purify);

            if (disablePurifiedAnimationForTutorial)
            {
                if (enableUnitsMiscData)
                {
                    if (unitsMiscData.EnableOnReceiveFatalDamageVoidEvent)
                    {
                        unitsMiscData.OnReceiveFatalDamage.Raise();
                    }
                }

                // Returning here leaves the dice, gauge and skeleton as they are for the tutorial
                // to drive.
                return;
            }

            var gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            gameStateManager.ActionsQueueState.EnqueueCompanionAndEnemyDefeatSetupCoroutines(OnReceiveFatalDamageSetupEnemy());
            gameStateManager.SetActionsQueueState();

            // FleeAway and StayInPlace share DefeatedAnimationWithPurifiedSprite, differing only
            // in the stayInPlace flag; an enum value not listed here queues no animation.
            switch (animationData.AnimalPurifiedAnimation)
            {
                case AnimalPurifiedAnimation.FleeAway:
                    EnqueueOrPlayAnimation(DefeatedAnimationWithPurifiedSprite(false, minionDefeatedByBossDefeat), minionDefeatedByBossDefeat);
                    break;
                case AnimalPurifiedAnimation.StayInPlace:
                    EnqueueOrPlayAnimation(DefeatedAnimationWithPurifiedSprite(true, minionDefeatedByBossDefeat), minionDefeatedByBossDefeat);
                    break;
                case AnimalPurifiedAnimation.Vanish:
                    EnqueueOrPlayAnimation(VanishAnimation(minionDefeatedByBossDefeat), minionDefeatedByBossDefeat);
                    break;
            }

            if (!minionDefeatedByBossDefeat)
            {
                corruptedAnimalEffects.OnPurgedEffects();
            }
        }

        /// <summary>
        /// Normal defeats go through the actions queue so they play in turn with other defeats;
        /// boss-triggered minion defeats run on the CoroutineHandler so they play together with the
        /// boss's defeat.
        /// </summary>
        private void EnqueueOrPlayAnimation(IEnumerator defeatedCoroutine, bool minionDefeatedByBossDefeat)
        {
            if (!minionDefeatedByBossDefeat)
            {
                var gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
                gameStateManager.ActionsQueueState.EnqueueCompanionAndEnemyDefeatAnimationCoroutines(defeatedCoroutine);
                gameStateManager.SetActionsQueueState();
            }
            else
            {
                ReferenceSingleton<CoroutineHandler>.Instance.Run(defeatedCoroutine);
            }
        }

        /// <summary>
        /// Astrea's first phase keeps its dice and corruption gauge; every other unit waits 0.2
        /// seconds, then stores its dice and hides the gauge.
        /// </summary>
        private IEnumerator OnReceiveFatalDamageSetupEnemy()
        {
            if (!corruptedAnimalData.AnimationData.AstreaFirstPhase)
            { 
                yield return new WaitForSeconds(0.2f);
                unitsDiceActivation.StoreDice();

                corruptedAnimalCorruptionGauge.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The vanish sequence: optional dialogue pause, effect cleanup and misc-data events,
        /// defeat VFX and sound, then a dissolve and fade over vanishDuration.
        /// </summary>
        private IEnumerator VanishAnimation(bool minionDefeatedByBossDefeat)
        {
            // The extra 0.5 seconds gives a defeat dialogue box time to show before the unit
            // starts dissolving.
            if (unitDialogue.HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum.DEFEAT))
            {
                yield return new WaitForSeconds(0.5f);
            }

            corruptedAnimalEffects.RemoveAllEffectsWithCallbacks();
            UnitsMiscDataChecks();

            //VFX
            PlayEnemyDefeatedVFX();

            //SFX
            if (!minionDefeatedByBossDefeat)
            { 
                PlayEnemyVanishSFX();
            }

            //Animation Logic
            Debug.Log("Vanish Animation: Start");
            CoroutineUtility.ShakeRoutine(this, animationSkeleton.transform, vanishDuration, shakeAmount);
            // The dissolve runs on the CoroutineHandler rather than this component, so it is not
            // bound to this object once it goes back to the pool. It raises _DissolveValue from 0
            // to 1 while the shadow and light fade from 1 to 0.
            ReferenceSingleton<CoroutineHandler>.Instance.Run(CoroutineUtility.CurveRoutine(vanishDuration, vanishCurve, null, (t, v) =>
            {
                skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, "_DissolveValue", Mathf.Lerp(0f, 1f, v));
                shadowSprite.SetAlpha(Mathf.Lerp(1, 0, v));
                lightSprite.SetAlpha(Mathf.Lerp(1, 0, v));
            }, () =>
            {
                Debug.Log("Vanish Animation: End");

                // The skeleton is disabled when the dissolve ends unless enabled misc data opts
                // out; with misc data off it is always disabled.
                if (enableUnitsMiscData)
                {
                    if (!unitsMiscData.DisableSkeletonDisablingAfterVanishing)
                    {
                        DisableSkeleton();
                    }
                }
                else
                {
                    DisableSkeleton();
                }

                if (animationData.EnableAfterVanishAnimationLogic)
                {
                    animationData.AfterVanishAnimationLogic(this);
                }
            }));
            // The object is pooled 0.5 seconds before the dissolve ends: with vanishDuration 1.5
            // it is stored at 1.0 seconds while the dissolve finishes at 1.5 on the handler.
            yield return new WaitForSeconds(vanishDuration - 0.5f);

            //Control
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
            // The three-frame wait ends the coroutine after the pool handoff.
            yield return InvokeAlternatives.WaitForFrames(3, false);
        }

        private void PlayEnemyDefeatedVFX()
        {
            if (unitsMiscData)
            {
                unitsMiscData.SpawnDefeatedVFX(transform.position, defeatedVFXPrefab, corruptedSentinelDefeatedVFXPrefab);
            }
        }

        /// <summary>
        /// Raises the misc data's defeat hooks in order: boss-defeated event, fatal-damage event,
        /// instant defeat of all current minions, then up to three achievement unlocks. Nothing
        /// runs when misc data is disabled.
        /// </summary>
        private void UnitsMiscDataChecks()
        {
            if (enableUnitsMiscData)
            {                
                if (unitsMiscData.EnableOnBossDefeatedEvent)
                {
                    OnBossDefeated.Raise();
                }
                if (unitsMiscData.EnableOnReceiveFatalDamageVoidEvent)
                {
                    unitsMiscData.OnReceiveFatalDamage.Raise();
                }
                if (unitsMiscData.OnReceiveFatalDamageDefeatMinions)
                {
                    currentCorruptedAnimals.InstantlyDefeatAllMinions();
                }
                if (unitsMiscData.EnableDefeatEnemyAchievementData)
                {
                    unitsMiscData.DefeatEnemyAchievementData.Unlock(true);
                }
                if (unitsMiscData.EnableIfIHadFailedAchievementData)
                {
                    unitsMiscData.IfIHadFailedAchievementData.Unlock(true);
                }
                if (unitsMiscData.EnableStellarHasteAchievementDataCheck)
                {
                    stellarHasteAchievementData.Unlock(true);
                }
            }
        }

        /// <summary>
        /// Uses the unit's own vanish sound when its SFX data enables one, else the generic vanish
        /// sound.
        /// </summary>
        private void PlayEnemyVanishSFX()
        {
            var sfxData = corruptedAnimalData.EnemySFXData;
            if (sfxData)
            {
                if (sfxData.EnableVanish)
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(sfxData.Vanish);
                }
                else
                {
                    PlayGenericPurifiedVanishSFX();
                }
            }
            else
            {
                PlayGenericPurifiedVanishSFX();
            }
        }

        private void PlayGenericPurifiedVanishSFX()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemyGenericPurifiedVanishSFX);
        }

        /// <summary>
        /// Shared body for the flee-away and stay-in-place defeats. Unlike VanishAnimation, it
        /// raises the misc-data hooks before removing effects.
        /// </summary>
        private IEnumerator DefeatedAnimationWithPurifiedSprite(bool stayInPlace, bool minionDefeatedByBossDefeat)
        {
            //Data checks
            UnitsMiscDataChecks();
            corruptedAnimalEffects.RemoveAllEffectsWithCallbacks();

            //Animation
            bool isDefeatedVFXSentinel = false;
            // The sentinel sequence is used only for stay-in-place defeats whose misc data flags
            // it; every other case goes through the animation data's custom purify coroutine or
            // the default one.
            if (stayInPlace)
            {
                if (unitsMiscData)
                {
                    isDefeatedVFXSentinel = unitsMiscData.IsDefeatedVFXSentinel;
                }
            }

            if (isDefeatedVFXSentinel)
            {
                yield return StartCoroutine(StayInPlaceSentinelAnimationCoroutine(minionDefeatedByBossDefeat));
            }
            else if (animationData)
            {
                if (animationData.EnableCustomBeingPurifiedAnimationCoroutine)
                {
                    yield return StartCoroutine(animationData.CustomBeingPurifiedAnimationCoroutine(this));
                }
                else
                {
                    yield return StartCoroutine(BeingPurifiedAnimationCoroutine(minionDefeatedByBossDefeat));
                }
            }
            else
            {
                yield return StartCoroutine(BeingPurifiedAnimationCoroutine(minionDefeatedByBossDefeat));
            }

            // Astrea's first phase is not pooled, so the same object stays in play.
            if (!corruptedAnimalData.AnimationData.AstreaFirstPhase)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
            }
            yield return InvokeAlternatives.WaitForFrames(3, false);

            // Only the flee-away variant jumps and runs off. It is started on the CoroutineHandler
            // because this object has just been handed to the pool.
            if (!stayInPlace)
            {
                ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(AfterPurifiedAnimation());
            }
        }

        /// <summary>
        /// Sentinel break: shake, light tween to 1 and stripe fade to 0 all share
        /// staySentinelShakeDuration and its curve. The smoke and particles start 0.6 seconds
        /// before the shake ends; with a 2-second shake the smoke fades in from 1.4 to 2.3 seconds,
        /// and Die starts at 2.0.
        /// </summary>
        private IEnumerator StayInPlaceSentinelAnimationCoroutine(bool minionDefeatedByBossDefeat)
        {
            CoroutineUtility.ShakeRoutine(this, animationSkeleton.transform, staySentinelShakeDuration, staySentinelShakeAmount, staySentinelShakeCurve);

            StartCoroutine(lightSprite.material.TweenFloatProperty("_TextTween", 1, staySentinelShakeDuration, staySentinelShakeCurve));

            TweenStripeEffect(staySentinelShakeDuration, staySentinelShakeCurve, 0);

            if (!minionDefeatedByBossDefeat)
            {
                PlayEnemyPurifiedSFX();
            }

            PlayEnemyDefeatedVFX();

            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(companionSFXData.Breaking);
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, staySentinelShakeDuration - 0.6f, () =>
            {
                FadeBrokenCompanionSmokeSprite(true, 0.9f);

                // The broken-sentinel particles are turned on only when VFX are enabled; the smoke
                // sprite fades in either way.
                if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
                {
                    particleEmissionControllerCorruptedSentinelBrokenVFX.gameObject.SetActive(true);

                    particleEmissionControllerCorruptedSentinelBrokenVFX.SetActiveEmissionModule(true);
                }
            });

            yield return new WaitForSeconds(staySentinelShakeDuration);
            // A zero mix switches to the final Die pose without blending; the short wait lets that
            // change apply before the coroutine ends.
            PlayAnimationForced(AnimationType.Die, AnimationChangeType.StayInTheNewAnimationNotLooping);
            SetMixDuration(0f);
            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Starts from the current _EffectTexAlpha in the property block, so a tween begun mid-fade
        /// carries on from where the stripe is instead of jumping.
        /// </summary>
        public void TweenStripeEffect(float duration, AnimationCurve animationCurve, float targetAlpha)
        {
            float startingAlpha = materialPropertyBlock.GetFloat("_EffectTexAlpha");
            StartCoroutine(CoroutineUtility.CurveRoutine(duration, animationCurve, (t, v) =>
            {
                skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, "_EffectTexAlpha", Mathf.Lerp(startingAlpha, targetAlpha, v));
            }));
        }

        /// <summary>
        /// Tweens the light material's _TextTween to 1 over the given time; the being-purified
        /// sequence passes the picked mix duration so the light change matches the blend into Die.
        /// </summary>
        public void TweenLight(float defeatedSpineAnimationDefaultMixDurationPicked)
        {
            StartCoroutine(lightSprite.material.TweenFloatProperty("_TextTween", 1, defeatedSpineAnimationDefaultMixDurationPicked));
        }

        /// <summary>
        /// Default purify sequence. With VFX disabled, the optional pre-delay is fixed at 0.5
        /// seconds instead of the misc data's value.
        /// </summary>
        private IEnumerator BeingPurifiedAnimationCoroutine(bool minionDefeatedByBossDefeat)
        {
            if (unitsMiscData)
            {
                if (unitsMiscData.EnableDelayBeforeBeingPurifiedAnimation)
                {
                    if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
                    {
                        yield return new WaitForSeconds(unitsMiscData.DelayBeforeBeingPurifiedAnimation);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                }
            }

            if (!minionDefeatedByBossDefeat)
            {
                PlayEnemyPurifiedSFX();
            }

            float defeatedSpineAnimationDefaultMixDurationPicked = defeatedSpineAnimationDefaultMixDuration;
            if (unitsMiscData)
            {
                if (unitsMiscData.EnableCustomDefeatedSpineAnimationDefaultMixDuration)
                {
                    defeatedSpineAnimationDefaultMixDurationPicked = unitsMiscData.CustomDefeatedSpineAnimationDefaultMixDuration;
                }
            }

            // The shake spans the delay plus the mix: with a 0.3 delay and 0.5 mix, it shakes for
            // 0.8 seconds, Die starts at 0.3, and the coroutine ends at 0.8.
            float duration = delayToStartPurifiedSpineAnimation + defeatedSpineAnimationDefaultMixDurationPicked;
            float shakeAmountPicked = shakeAmount;
            if (unitsMiscData)
            {
                if (unitsMiscData.EnableCustomDefeatShakeAmount)
                {
                    // A custom shake amount applies only when VFX are enabled; otherwise the
                    // serialized shakeAmount is kept.
                    if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
                    {
                        shakeAmountPicked = unitsMiscData.CustomDefeatShakeAmount;
                    }
                }
            }
            CoroutineUtility.ShakeRoutine(this, AnimationSkeletonTransform, duration, shakeAmountPicked);
            yield return new WaitForSeconds(delayToStartPurifiedSpineAnimation);

            PlayEnemyDefeatedVFX();

            // Second phase and ordinary units tween the light and stripe during the blend, but
            // only the second phase loops Die; the first phase loops Die without the light or
            // stripe tweens.
            if (corruptedAnimalData.AnimationData.AstreaSecondPhase)
            {
                TweenLight(defeatedSpineAnimationDefaultMixDurationPicked);
                TweenStripeEffect(defeatedSpineAnimationDefaultMixDurationPicked, CoroutineUtility.LinearCurve(), 0f);
                PlayAnimationForced(AnimationType.Die, AnimationChangeType.StayInTheNewAnimationLooping);
            }
            else if (!corruptedAnimalData.AnimationData.AstreaFirstPhase)
            {
                TweenLight(defeatedSpineAnimationDefaultMixDurationPicked);
                TweenStripeEffect(defeatedSpineAnimationDefaultMixDurationPicked, CoroutineUtility.LinearCurve(), 0f);
                PlayAnimationForced(AnimationType.Die, AnimationChangeType.StayInTheNewAnimationNotLooping);
            }
            else
            {
                PlayAnimationForced(AnimationType.Die, AnimationChangeType.StayInTheNewAnimationLooping);
            }

            SetMixDuration(defeatedSpineAnimationDefaultMixDurationPicked);
            yield return new WaitForSeconds(defeatedSpineAnimationDefaultMixDurationPicked);

            // A defeat dialogue adds 2.5 seconds before the coroutine ends, which delays pooling
            // and the flee-away in the caller.
            if (unitDialogue.HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum.DEFEAT))
            {
                yield return new WaitForSeconds(2.5f);
            }
        }

        /// <summary>
        /// Public so animation data coroutines can reuse it. With SFX data present,
        /// DisableGenericPurifiedSFX silences the generic fallback; without SFX data the generic
        /// sound always plays.
        /// </summary>
        public void PlayEnemyPurifiedSFX()
        {
            var sfxData = corruptedAnimalData.EnemySFXData;
            if (sfxData)
            {
                if (sfxData.EnablePurified)
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(sfxData.Purified);
                }
                else
                {
                    if (!sfxData.DisableGenericPurifiedSFX)
                    {
                        PlayGenericPurifiedSFX();
                    }
                }
            }
            else
            {
                PlayGenericPurifiedSFX();
            }
        }

        private void PlayGenericPurifiedSFX()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemyGenericPurifiedSFX);
        }

        private IEnumerator AfterPurifiedAnimation()
        {
            // The jump and turn finish before the run-off starts.
            yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(JumpAndTurnAnimation());
            LeaveAnimation();
        }

        /// <summary>
        /// Moves the inner animation skeleton along jumpCurve toward jumpMovementAmount above its
        /// start; a curve that ends at 0 lands it back on its start. It then waits 0.2 seconds,
        /// mirrors the skeleton transform on x so it faces the other way, and holds 0.15 seconds.
        /// </summary>
        private IEnumerator JumpAndTurnAnimation()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemyGenericPurifiedRunAwaySFX);

            Vector3 startingPosition = animationSkeleton.transform.position;
            Vector3 finalPosition = animationSkeleton.transform.position + (Vector3.up * jumpMovementAmount);
            yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(CoroutineUtility.CurveRoutine(jumpDuration, jumpCurve, (t, v) =>
            {
                animationSkeleton.transform.position = Vector3.Lerp(startingPosition, finalPosition, v);
            }));

            yield return new WaitForSeconds(0.2f);
            var localScale = skeletonTransform.transform.localScale;
            skeletonTransform.transform.localScale = new Vector3(localScale.x * -1, localScale.y, localScale.z);
            yield return new WaitForSeconds(0.15f);
        }

        /// <summary>
        /// Same choice as the other SFX helpers: the unit's own run-away sound if enabled, else the
        /// generic one.
        /// </summary>
        private void PlayEnemyPurifiedRunAwaySFX()
        {
            var sfxData = corruptedAnimalData.EnemySFXData;
            if (sfxData)
            {
                if (sfxData.EnablePurifiedRunAway)
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(sfxData.PurifiedRunAway);
                }
                else
                {
                    PlayGenericPurifiedRunAwaySFX();
                }
            }
            else
            {
                PlayGenericPurifiedRunAwaySFX();
            }
        }

        private void PlayGenericPurifiedRunAwaySFX()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(enemyGenericPurifiedRunAwaySFX);
        }

        /// <summary>
        /// Slides the skeleton transform spawnOutsideScreenAdjustment units to the right along
        /// movementCurve, then disables it in the completion callback.
        /// </summary>
        private void LeaveAnimation()
        {
            Vector3 startPosition = skeletonTransform.transform.position;
            Vector3 finalPosition = skeletonTransform.transform.position + (Vector3.right * spawnOutsideScreenAdjustment);
            ReferenceSingleton<CoroutineHandler>.Instance.Run(CoroutineUtility.CurveRoutine(spawningAndLeavingMovementDuration, movementCurve, (t, v) =>
            {
                skeletonTransform.transform.position = Vector3.Lerp(startPosition, finalPosition, v);
            }, () =>
            {
                DisableSkeleton();
            }, false));
        }

        /// <summary>
        /// Sets _TextTween straight to 1, the same end value that TweenLight and the sentinel
        /// sequence tween toward.
        /// </summary>
        public void SetLightToBlue()
        {
            lightSprite.material.SetFloat("_TextTween", 1);
        }

        public void DisableLight()
        {
            lightSprite.gameObject.SetActive(false);
        }

        /// <summary>
        /// Alpha is zeroed before activation so the light never shows at full strength for a frame
        /// before the 0.5-second fade-in.
        /// </summary>
        public void FadeInLight()
        {
            lightSprite.material.SetAlpha(0);
            lightSprite.gameObject.SetActive(true);
            StartCoroutine(lightSprite.material.TweenFloatProperty("_Alpha", 1, 0.5f));
        }
    }
}
