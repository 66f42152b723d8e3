/*
 * Drives the player's skeleton animation, shader effects and action sounds in battle, on top of
 * SpriteControl. Start loads animation data from the run's current character before spawning the
 * skeleton. A heart-losing hit sets a flag that mutes the pending dice sound and hands
 * PlayerLoseHeartCoroutine to the actions queue state. When the player is defeated, that coroutine
 * raises OnPlayerLoseHeart and waits out the heart-loss delays; it then clears the defeat flags in
 * every case. OnPlayerLoseHeartAnimation, OnLoseHeartPrevented and
 * OnPlayerCompletelyCorruptedAnimation play the matching visuals. A stored event instance keeps
 * the dice and corruption sounds from overlapping.
 */
using GalreNia.Variables;
using GalreNia;
using UnityEngine;
using GalreNia.Events;
using System.Collections;
using FMOD.Studio;

namespace Astrea {
    public class PlayerSpriteControl : SpriteControl {

        [Header("Decayed Animation")]
        [SerializeField] private float shakeAmount;
        [SerializeField] private float decayedDuration;
        [SerializeField] private float completelyDecayedDuration;
        [SerializeField] private FloatReference delayToUpdateCorruptionMeterFloatReference;
        [SerializeField] private FloatReference loseHeartLoseGameVFXDelayFloatReference;

        [Header("Corrupted Animation")]
        [SerializeField] private float corruptShakeDuration;
        [SerializeField] private float corruptShakeAmount;

        [Header("Components")]
        [SerializeField] private PlayerCorruptionStats playerCorruptionStats;
        [SerializeField] private UnitEffects unitEffects;

        [Header("Events")]
        [SerializeField] private VoidEvent OnPlayerLoseHeart;

        /// <summary>
        /// Makes PlayerLoseHeartCoroutine treat the player as defeated; cleared when that coroutine
        /// finishes.
        /// </summary>
        private bool overrideIsDefeated;
        /// <summary>
        /// Set while a heart-losing hit is handled so the delayed dice sound is skipped; cleared at
        /// the end of PlayerLoseHeartCoroutine.
        /// </summary>
        private bool lostHeartDontPlayUsingDiceSFX;

        /// <summary>
        /// Instance of the last dice sound, kept so the receiving-corruption sound can check
        /// whether it is still playing.
        /// </summary>
        private EventInstance playerActionSFXEventInstance;

        public void SetOverrideIsDefeated(bool value) {
            overrideIsDefeated = value;
        }

        private void Start() {
            Character playerCharacter = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;

            // Animation data and, when enabled, misc data are copied from the character before the
            // skeleton is spawned.
            animationData = playerCharacter.AnimationData;
            if (playerCharacter.EnableUnitsMiscData) {
                enableUnitsMiscData = true;
                unitsMiscData = playerCharacter.UnitsMiscData;
            }
            SpawnSkeletonAnimation();
            ResetOutlineBrightness();
        }

        protected override void SpawnSkeletonAnimation() {            
            base.SpawnSkeletonAnimation();
            // Places the skeleton on this object and starts with the effect texture at alpha 0.
            skeletonTransform.position = transform.position;
            skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, "_EffectTexAlpha", 0f);
        }

        public void PlayAttackOrSkillAnimation() {

            // Runs on CoroutineHandler and waits six frames, so a heart-losing hit flagged within
            // that window mutes it.
            CoroutineHandler.Instance.Run(TryPlayUsingDiceSFX());

            // Attack is forced unless a critical or dodge animation is already playing.
            AnimationType[] animationTypes = { AnimationType.Critical, AnimationType.Dodge };
            PlayAnimationForcedIfSpecificAnimationIsNotPlaying(AnimationType.Attack, animationTypes, AnimationChangeType.ReturnToIdleAnimation, null);
        }

        private IEnumerator TryPlayUsingDiceSFX() {
            yield return InvokeAlternatives.WaitForFrames(6);
            if (!lostHeartDontPlayUsingDiceSFX) {
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterSFXData) {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref playerActionSFXEventInstance, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterSFXData.UsingDice);
                }
            }
        }

        public void OnPlayerLoseHeartAnimation() {
            // Shows the effect texture during the lose-heart animation. When it completes, the
            // texture and the light sprite's _TextTween fade back to 0 over 0.4 seconds.
            CoroutineUtility.ShakeRoutine(this, animationSkeleton.transform, decayedDuration, shakeAmount);
            skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, "_EffectTexAlpha", 1f);

            PlayAnimationForced(AnimationType.LoseHeart, AnimationChangeType.ReturnToIdleAnimation, () => {
                skeletonMeshRenderer.TweenFadeRendererFloat(materialPropertyBlock, "_EffectTexAlpha", 1f, 0f, 0.4f);
                StartCoroutine(lightSprite.material.TweenFloatProperty("_TextTween", 0f, 0.4f));
            });
        }

        public void OnPlayerCompletelyCorruptedAnimation() {
            // Clears effect VFX, and clears effects without running their callbacks, before the
            // death animation.
            unitEffects.RemoveAllEffectsVFX();
            unitEffects.RemoveAllEffectWithoutCallbacks();

            OnReceiveFatalDamage();
        }

        public void OnLoseHeartPrevented() {
            // Returns to looping idle and fades _TextTween back to 0 after
            // PlayerLoseHeartCoroutine raised it to 1.
            PlayAnimation(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping);
            StartCoroutine(lightSprite.material.TweenFloatProperty("_TextTween", 0f, 0.4f));         
        }

        public override void OnReceivePurify() {
            base.OnReceivePurify();

            // Purification forces looping idle only when the player is completely corrupted.
            if (playerCorruptionStats.CompletelyCorrupted) {
                PlayAnimationForced(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping, null);
            }
        }

        public override void OnReceiveCorruption() {
            OnReceiveCorruptionAndShake();
            // Receive-damage does not interrupt attack, critical, dodge or skill animations, and
            // the mix duration is then set to 0.
            AnimationType[] animationTypes = { AnimationType.Attack, AnimationType.Critical, AnimationType.Dodge, AnimationType.Skill };
            PlayAnimationForcedIfSpecificAnimationIsNotPlaying(AnimationType.ReceiveDamage, animationTypes, AnimationChangeType.ReturnToIdleAnimation, null);

            SetMixDuration(0f);
        }

        void ReceiveCorruptionShake() {
            CoroutineUtility.ShakeRoutine(this, animationSkeleton.transform, corruptShakeDuration, corruptShakeAmount);
        }

        public void OnReceiveCorruptionAndLoseHeartPlayReceiveDamage() {
            // The flag is set first so the dice sound queued by PlayAttackOrSkillAnimation is
            // skipped. The coroutine is handed to the actions queue state before switching into
            // that state.
            lostHeartDontPlayUsingDiceSFX = true;
            OnReceiveCorruptionAndShake();
            PlayAnimationForced(AnimationType.ReceiveDamage, AnimationChangeType.StayInTheNewAnimationNotLooping);
            SetMixDuration(0f);

            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.SetPlayerLoseHeartCoroutine(PlayerLoseHeartCoroutine());
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        IEnumerator PlayerLoseHeartCoroutine() {
            Debug.Log("PlayerLoseHeartCoroutine: Start");
            // When the player is not defeated, nothing is raised and only the flags below are
            // reset.
            if (playerCorruptionStats.IsDefeated() == true || overrideIsDefeated == true) {
                yield return new WaitForSeconds(1f);                

                StartCoroutine(lightSprite.material.TweenFloatProperty("_TextTween", 1f, 0.4f));

                // Read without decrease, before OnPlayerLoseHeart is raised, only to pick the
                // wait. Example: a meter delay of 1 and a VFX delay of 0.5 give 1.5 seconds with
                // VFX on and no indigo soul, and 1 second otherwise.
                bool indigoSoangaSoul = ((PlayerEffects)unitEffects).IsPlayerIndigoSoulWithoutDecrease();

                OnPlayerLoseHeart.Raise();
                float vfxDelayOffset = 0f;
                if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && !indigoSoangaSoul) {
                    vfxDelayOffset = loseHeartLoseGameVFXDelayFloatReference.Value;
                }
                
                yield return new WaitForSeconds(delayToUpdateCorruptionMeterFloatReference.Value + vfxDelayOffset);
            }

            // Reached on both paths, defeated or not.
            playerCorruptionStats.SetCompletelyCorrupted(false);

            SetOverrideIsDefeated(false);

            lostHeartDontPlayUsingDiceSFX = false;
            Debug.Log("PlayerLoseHeartCoroutine: End");
        }

        public void OnReceiveCorruptionAndShake() {
            base.OnReceiveCorruption();            
            StartCoroutine(TryPlayReceivingCorruptionSFX());
            ReceiveCorruptionShake();
        }

        private IEnumerator TryPlayReceivingCorruptionSFX() {
            yield return InvokeAlternatives.WaitForFrames(6);
            // After six frames, the corruption sound is skipped while the dice sound instance is
            // still playing, so the two never overlap.
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterSFXData && !ReferenceSingleton<SFXHandler>.Instance.IsSFXPlaying(ref playerActionSFXEventInstance)) {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref ReferenceSingleton<SFXHandler>.Instance.PlayerReceivingCorruptionEventInstance, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterSFXData.ReceivingCorruption);
            }
        }
        
        public override void OnReceiveFatalDamage() {            

            // Uses a longer shake than a heart loss. Die plays once and then chains into looping
            // DieIdle.
            CoroutineUtility.ShakeRoutine(this, animationSkeleton.transform, completelyDecayedDuration, shakeAmount);
            skeletonMeshRenderer.SetRendererFloat(materialPropertyBlock, "_EffectTexAlpha", 1f);
            StartCoroutine(lightSprite.material.TweenFloatProperty("_TextTween", 1f, 0.4f));            

            PlayAnimationForced(AnimationType.Die, AnimationChangeType.StayInTheNewAnimationNotLooping, () => {
                PlayAnimationForced(AnimationType.DieIdle, AnimationChangeType.StayInTheNewAnimationLooping, null);
            });
        }
    }
}
