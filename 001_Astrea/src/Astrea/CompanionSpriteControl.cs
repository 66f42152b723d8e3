/*
 * Drives a companion's visuals on top of SpriteControl, in one of two modes chosen by
 * companionForBattle. In battle mode it spawns the skeleton animation and handles corruption
 * feedback, the break sequence after fatal damage, and repair. Outside battle it builds a reward
 * or compendium display from either a SkeletonGraphic or a modded Image. Initialize must run
 * first, because it sets companionData, animationData and the units misc data that the other
 * methods read. On fatal damage, the companion's GameObject moves from the active list to the
 * decayed list at once, while the break coroutine waits in the game state's actions queue. Both
 * repair paths end in InitializeSkeletonAndLight, which undoes the break visuals.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;
using DG.Tweening.Core.Easing;
using System.Collections;
using AG.Client;
using AG.Client.UI;
using Spine.Unity;

namespace Astrea
{
    public class CompanionSpriteControl : SpriteControl
    {
        [Header("Companion Components")]
        [SerializeField] private bool companionForBattle;
        [SerializeField, ShowIf("companionForBattle")] private CompanionCorruptionStats companionCorruptionStats;
        [SerializeField, ShowIf("companionForBattle")] private CompanionAbility companionAbility;
        [SerializeField, ShowIf("companionForBattle")] private CompanionEffects companionEffects;
        [SerializeField, HideIf("companionForBattle")] private SkeletonGraphic skeletonGraphicForReward;
        [SerializeField, ShowIf("companionForBattle")] private GameObject corruptionGaugeLevelAndEffects;
        [SerializeField, ShowIf("companionForBattle")] private CompanionInitializer companionInitializer;

        [Header("Corrupted Animation")]
        [SerializeField, ShowIf("companionForBattle")] private float corruptShakeDuration;
        [SerializeField, ShowIf("companionForBattle")] private float corruptShakeAmount;

        [Header("Defeated Animation")]
        [SerializeField, ShowIf("companionForBattle")] private float shakeDuration;
        [SerializeField, ShowIf("companionForBattle")] private float shakeAmount;
        [SerializeField, ShowIf("companionForBattle")] private AnimationCurve shakeCurve;

        [SerializeField, ShowIf("companionForBattle")] private GameObject sentinelBreakVFXPrefab;

        [Header("Companion Assets"), SerializeField, ShowIf("companionForBattle")]
        private CurrentCompanions currentCompanions;

        [Header("Compendium")]
        [SerializeField]
        private bool compendium;

        [Header("Companion Reward")]
        [SerializeField] Vector3 defaultCompanionRewardSkeletonAnimationPosition;

        [Header("Mods")]
        [SerializeField, HideIf("companionForBattle")] private GameObject moddedCompanionImageForRewardPrefab;

        [SerializeField, HideIf("companionForBattle")] private Transform skeletonGraphicPivot;

        [SerializeField, HideIf("companionForBattle")] private CompanionRewardInstance companionRewardInstance;

        /// <summary>
        /// Created on first use by CheckSpawnModdedImagePrefab; stays null for companions that are
        /// never shown as modded rewards.
        /// </summary>
        private Image moddedImage;

        /// <summary>
        /// Set together with companionScrappingAction before the break coroutine starts; the
        /// coroutine reads it to spawn the scrapping VFX, then clears it.
        /// </summary>
        private bool defeatedByScrapping = false;
        private BattleActions.CompanionScrappingAction companionScrappingAction;

        public SkeletonGraphic SkeletonGraphicForReward => skeletonGraphicForReward;

        private CompanionData companionData;

        /// <summary>
        /// Looked up through companionInitializer on every access, so it needs that battle-only
        /// reference assigned.
        /// </summary>
        private CompanionSFXData companionSFXData => companionInitializer.CompanionSFXData;

        private SpriteRenderer brokenCompanionSmokeSprite;
        private ParticleEmissionController particleEmissionControllerSentinelBrokenVFX;

        public void Initialize(CompanionData companionData)
        {
            this.companionData = companionData;
            animationData = companionData.AnimationData;

            // When misc data is disabled, unitsMiscData is set to null, and later reads check
            // enableUnitsMiscData first.
            if (companionData.EnableUnitsMiscData)
            {
                enableUnitsMiscData = true;
                unitsMiscData = companionData.UnitsMiscData;
            }
            else
            {
                enableUnitsMiscData = false;
                unitsMiscData = null;
            }

            if (companionForBattle)
            {
                SpawnSkeletonAnimation();
                ResetOutlineBrightness();
            }
            else
            {
                InitializeCompanionForReward();
            }
        }

        protected override void SpawnSkeletonAnimation()
        {
            base.SpawnSkeletonAnimation();

            // After the base spawn, the skeleton is placed on this object's position. Children 3
            // and 4 are expected to be the smoke sprite and the broken-sentinel particle
            // controller, and both start hidden.
            skeletonTransform.position = transform.position;

            brokenCompanionSmokeSprite = skeletonTransform.GetChild(3).GetComponent<SpriteRenderer>();
            brokenCompanionSmokeSprite.gameObject.SetActive(false);

            particleEmissionControllerSentinelBrokenVFX = skeletonTransform.GetChild(4).GetComponent<ParticleEmissionController>();
            particleEmissionControllerSentinelBrokenVFX.SetActiveEmissionModule(false);

            InitializeSkeletonAndLight();
        }

        public void InitializeSkeletonAndLight()
        {
            // Resets everything the break sequence changes: the alive state, the looping idle
            // animation, the light's _TextTween (the break tweens it to 1), the smoke (faded out
            // over 0.4 s) and the particle emission.
            companionCorruptionStats.ToggleAliveAndFaintedCompanion(true);
            PlayAnimationForcedCoroutine(CoroutineHandler.Instance, AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping); 
            lightSprite.material.SetFloat("_TextTween", 0f);

            FadeBrokenCompanionSmokeSprite(false, 0.4f);
            particleEmissionControllerSentinelBrokenVFX.SetActiveEmissionModule(false);

            CheckRestartModdedSpriteDoTweenFloatingAnimation();
        }

        private void CheckRestartModdedSpriteDoTweenFloatingAnimation()
        {
            if(animationData.Modded)
            {
                // The break coroutine rewinds this same DOTweenAnimation, and restarting it here
                // resumes the floating motion.
                moddedSpriteRenderer.GetComponent<DG.Tweening.DOTweenAnimation>().DORestart();
            }
        }

        private void FadeBrokenCompanionSmokeSprite(bool value, float duration)
        {
            // The sprite is activated before fading in so the fade is visible. It is only
            // deactivated in the completion callback after fading out, so a fade-out still plays
            // before the object hides.
            if(value)
            {
                brokenCompanionSmokeSprite.gameObject.SetActive(true);
            }
            
            CoroutineHandler.Instance.Run(brokenCompanionSmokeSprite.FadeSprite(value ? 1 : 0, duration, shakeCurve, ()=>
            {
                if (!value)
                {
                    brokenCompanionSmokeSprite.gameObject.SetActive(false);
                }
            }));
        }

        public void InitializeRepairBrokenCompanion()
        {
            InitializeSkeletonAndLight();
            // The break sequence sets the mix duration to 0; 1.5 here is the value this repair
            // path sets.
            SetMixDuration(1.5f);
            InitializeMaterialProperties();
        }

        //Repair Sentinel At End Of Battle
        public void EndOfBattleInitializeBrokenCompanion()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(companionSFXData.Repairing);

            InitializeSkeletonAndLight();
        }

        public override void OnReceivePurify()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(companionSFXData.ReceivingPurify);

            base.OnReceivePurify();
        }

        /// <summary>
        /// Plays the SFX first, then the base corruption handling, then a shake using the
        /// corrupt-specific duration and amount.
        /// </summary>
        public override void OnReceiveCorruption()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(companionSFXData.ReceivingCorruption);

            base.OnReceiveCorruption();

            ReceiveCorruptionShake();
        }

        private void ReceiveCorruptionShake()
        {
            CoroutineUtility.ShakeRoutine(CoroutineHandler.Instance, animationSkeleton.transform, corruptShakeDuration, corruptShakeAmount);
        }

        /// <summary>
        /// The break coroutine is only enqueued here and runs when the actions queue reaches it.
        /// The list move and omen activation in CompanionCompletelyCorrupted happen immediately.
        /// </summary>
        public override void OnReceiveFatalDamage()
        {
            PlayVisualEffect(VisualEffectType.Corrupt);
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueCompanionAndEnemyDefeatAnimationCoroutines(OnReceiveFatalDamageCoroutine());
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            companionEffects.ActivateAreaPurifyCorruptOnBreakEffects(false);

            CompanionCompletelyCorrupted();
        }

        private IEnumerator OnReceiveFatalDamageCoroutine()
        {
            Debug.Log("CompanionSpriteControl: OnReceiveFatalDamageCoroutine");

            // Waits five frames and then for any enqueued ability activation animation to clear,
            // so the break does not overlap it.
            yield return InvokeAlternatives.WaitForFrames(5, false);

            yield return new WaitUntil(() => companionAbility.PlayActivationAnimationEnqueued == false);

            Debug.Log("CompanionSpriteControl: OnReceiveFatalDamageCoroutine2");

            CoroutineUtility.ShakeRoutine(CoroutineHandler.Instance, animationSkeleton.transform, shakeDuration, shakeAmount, shakeCurve);
            // The light's _TextTween goes to 1 over the same duration and curve as the shake, so
            // both finish together.
            CoroutineHandler.Instance.Run(lightSprite.material.TweenFloatProperty("_TextTween", 1f, shakeDuration, shakeCurve));

            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(companionSFXData.Breaking);

            if(defeatedByScrapping)
            {
                companionScrappingAction.SpawnScrappingVFX(gameObject);
            }

            ReferenceSingleton<VFXHandler>.Instance.SpawnVFX(sentinelBreakVFXPrefab, transform.position, 4f);

            corruptionGaugeLevelAndEffects.SetActive(false);

            companionAbility.StoreDice();

            //corrupted sprite set false and turn false light
            companionCorruptionStats.DisableAliveCompanion(false);

            // The smoke starts 0.6 s before the shake ends; for example, with shakeDuration 2 it
            // starts at 1.4 s. Particles are only enabled when VFX are on.
            InvokeAlternatives.Invoke(CoroutineHandler.Instance, shakeDuration - 0.6f, () =>
            {
                FadeBrokenCompanionSmokeSprite(true, 0.9f);

                if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
                {
                    particleEmissionControllerSentinelBrokenVFX.SetActiveEmissionModule(true);
                }
            });

            yield return new WaitForSeconds(shakeDuration);

            PlayAnimationForcedCoroutine(CoroutineHandler.Instance, AnimationType.Die, AnimationChangeType.StayInTheNewAnimationNotLooping);
            // The mix duration stays 0 until InitializeRepairBrokenCompanion sets it back to 1.5.
            SetMixDuration(0f);

            if (animationData.Modded)
            {
                moddedSpriteRenderer.GetComponent<DG.Tweening.DOTweenAnimation>().DORewind();
            }

            yield return InvokeAlternatives.WaitForFrames(3, false);

            // Cleared so a later break without scrapping does not spawn the scrapping VFX.
            defeatedByScrapping = false;

            companionCorruptionStats.ResetCompletelyCorrupted();
            // Effects are removed only after the Die animation has started and three more frames
            // have passed; then the auto-repair HUD is shown.
            companionEffects.RemoveAllEffectsWithCallbacks();

            companionInitializer.SentinelAutoRepairHUD.ShowSentinelAutoRepairHUD();
        }

        private void CompanionCompletelyCorrupted()
        {
            // The GameObject itself moves between the two lists, so code that counts active
            // companions sees it gone before the break animation plays.
            currentCompanions.ActiveCompanions.Remove(gameObject);
            currentCompanions.DecayedCompanions.Add(gameObject);

            ReferenceSingleton<HeveliusOmensHandler>.Instance.ActivateEnergyAbsorberOmen();
        }

        /// <summary>
        /// Runs the break coroutine at once on CoroutineHandler, bypassing the actions queue, and
        /// does not move the companion between lists or trigger break effects.
        /// </summary>
        public void PlayReceiveFatalDamage()
        {
            PlayVisualEffect(VisualEffectType.Corrupt);
            CoroutineHandler.Instance.Run(OnReceiveFatalDamageCoroutine());
        }

        public void PlayReceiveFatalDamageInstantlyDefeatCompanionScrapping(BattleActions.CompanionScrappingAction companionScrappingAction)
        {
            // The flag and action must be stored before OnReceiveFatalDamage enqueues the
            // coroutine that reads them.
            defeatedByScrapping = true;
            this.companionScrappingAction = companionScrappingAction;

            OnReceiveFatalDamage();
        }

        private void InitializeCompanionForReward()
        {
            // A non-modded companion uses the Spine graphic with a custom or "Idle" starting
            // animation. A modded one uses an Image showing the modded Idle sprite.
            if (!animationData.Modded)
            {
                skeletonGraphicForReward.skeletonDataAsset = animationData.SkeletonDataAsset;

                if (animationData.EnableCustomStartingAnimation)
                {
                    skeletonGraphicForReward.startingAnimation = animationData.GetCustomStartingAnimationName(gameObject);
                }
                else
                {
                    skeletonGraphicForReward.startingAnimation = "Idle";
                }

                skeletonGraphicForReward.Initialize(true);
            }
            else
            {
                CheckSpawnModdedImagePrefab();
                moddedImage.sprite = animationData.GetModdedSpriteByType(AnimationType.Idle);
            }

            // Checked for null because a companion that was never modded has no image to hide.
            if (moddedImage != null)
            {
                moddedImage.gameObject.SetActive(animationData.Modded);
            }

            skeletonGraphicForReward.gameObject.SetActive(!animationData.Modded);

            if (compendium)
            {
                // Materials are instantiated before recoloring so the shared asset is not changed;
                // undiscovered entries are tinted black and others white. The modded image copies
                // the skeleton graphic's material.
                if (animationData.Modded)
                {
                    moddedImage.material = Instantiate(skeletonGraphicForReward.material);

                    moddedImage.material.SetMaterialColor(companionData.CompendiumItemState == CompendiumItemState.Undiscovered ? Color.black : Color.white);
                }
                else
                {
                    skeletonGraphicForReward.material = Instantiate(skeletonGraphicForReward.material);

                    skeletonGraphicForReward.material.SetMaterialColor(companionData.CompendiumItemState == CompendiumItemState.Undiscovered ? Color.black : Color.white);
                }
            }

            CheckCompanionRewardUnitsMiscData();
        }

        private void CheckSpawnModdedImagePrefab()
        {
            if (moddedImage == null)
            {
                // Instantiated under the pivot and registered with the reward instance only once;
                // later calls reuse it.
                moddedImage = Instantiate(moddedCompanionImageForRewardPrefab, skeletonGraphicPivot).GetComponent<Image>();
                companionRewardInstance.SetModdedImage(moddedImage.gameObject);
            }
        }

        private void CheckCompanionRewardUnitsMiscData()
        {
            if (enableUnitsMiscData)
            {
                if (unitsMiscData.EnableCustomCompanionRewardSpinePosition)
                {
                    skeletonGraphicForReward.transform.localPosition = unitsMiscData.CustomCompanionRewardSpineGameObjectPosition;
                }
                else
                {
                    skeletonGraphicForReward.transform.localPosition = defaultCompanionRewardSkeletonAnimationPosition;
                }

                // Only the sign of the X scale changes. For example, a scale of 1.2 or -1.2
                // becomes -1.2 when FlipXRewardSpineGameObject is set and 1.2 otherwise. Without
                // misc data, the scale is left unchanged.
                float defaultGraphicScale = Mathf.Abs(skeletonGraphicForReward.transform.localScale.x);
                skeletonGraphicForReward.transform.SetLocalScaleX(unitsMiscData.FlipXRewardSpineGameObject ? -defaultGraphicScale : defaultGraphicScale);
            }
            else
            {
                skeletonGraphicForReward.transform.localPosition = defaultCompanionRewardSkeletonAnimationPosition;
            }
        }
    }
}
