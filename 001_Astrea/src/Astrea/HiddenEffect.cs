/*
 * This effect hides a corrupted animal. Activation hides its dice face, plays a closing animation
 * that leads into a looping skill animation, plays either a hiding sound or the generic activation
 * sound, and spawns the visual effect. RemoveEffect shows the dice face again only once
 * UnitEffects reports the effect inactive. LeaveHiddenAnimationGetHiddenAnimationTime plays the
 * open animation and returns its duration so a caller can wait for it, or returns 0 when the
 * sprite has no open animation.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HiddenEffect", menuName = "Data/Battle/Effects/Enemy/Hidden Effect")]
    public class HiddenEffect : Effect
    {
        private const string hiddenRemovedByRerollID = "HiddenRemovedByReroll";

        [Header("SFX")]

        [SerializeField] private FMODUnity.EventReference hidingSFX;
        [SerializeField] private FMODUnity.EventReference unhidingSFX;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string description = "";
            // Amounts at or above EffectsValues.INFINITY use their own localized string, and both
            // branches end with the reroll line on a new line.
            if (amount >= EffectsValues.INFINITY)
            {
                description = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString($"HiddenInf_D");
            }
            else
            {
                description = base.GetEffectDescription(amount);
            }

            return description + "\n" + localizationManager.GetLocalizedString(hiddenRemovedByRerollID);
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            //feedback
            effectOwner.GetComponent<CorruptedAnimalActivation>().HideDiceFace(true);

            SpriteControl spriteControl = effectOwner.GetComponent<SpriteControl>();
            // With a Close animation, the hiding sound plays only if Skill is not already playing;
            // without a Close animation, the generic activation sound plays instead. A sprite that
            // has Close and is already in Skill gets no sound at all.
            if (spriteControl.HasAnimation(AnimationType.Close) && !spriteControl.IsAnimationPlaying(AnimationType.Skill))
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(hidingSFX);
            else if (!spriteControl.HasAnimation(AnimationType.Close))
                PlayEffectActivationSFX(); //plays effect activation sfx as an alternative

            // The Close animation is skipped while Skill is playing. When it does run, its
            // completion callback switches the sprite to a looping Skill animation.
            spriteControl.PlayAnimationIfSpecificAnimationIsNotPlaying(AnimationType.Close, AnimationType.Skill, AnimationChangeType.StayInTheNewAnimationNotLooping, 
                                                                       () =>
                                                                       {
                                                                           spriteControl.PlayAnimation(AnimationType.Skill, AnimationChangeType.StayInTheNewAnimationLooping);
                                                                       });

            SpawnVFX(GetVFXOwnerPosition(effectOwner), 0);

            return effectAmount;
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            // The dice face is revealed only when UnitEffects no longer reports this effect as
            // active on the owner.
            if (!effectOwner.GetComponent<UnitEffects>().IsEffectActive(this))
            {
                effectOwner.GetComponent<CorruptedAnimalActivation>().HideDiceFace(false);
            }
        }

        public float LeaveHiddenAnimationGetHiddenAnimationTime(GameObject effectOwner)
        {
            SpriteControl spriteControl = effectOwner.GetComponent<SpriteControl>();
            if (spriteControl.HasAnimation(AnimationType.Open))
            {
                var currentTrack = spriteControl.GetCurrentTrackEntry();
                var duration = currentTrack.Animation.Duration;

                // The unhiding sound is skipped while the skill animation is playing, but the Open
                // animation still plays.
                if (!spriteControl.IsAnimationPlaying(AnimationType.Skill))
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(unhidingSFX);

                spriteControl.PlayAnimation(AnimationType.Open, AnimationChangeType.ReturnToIdleAnimation);
                // The returned time is the Open animation's duration as reported by
                // GetAnimationDuration, and the animation returns to idle afterwards.
                return spriteControl.GetAnimationDuration(AnimationType.Open);
            }

            return 0;
        }
    }
}
