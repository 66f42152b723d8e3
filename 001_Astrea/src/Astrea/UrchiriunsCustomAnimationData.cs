/*
 * Chooses the Urchiriuns idle from its corruption percentage when it gains or loses corruption,
 * and ignores dice activation.
 */
namespace Astrea
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "UrchiriunsCustomAnimationData", menuName = "Data/Animation/UrchiriunsCustomAnimationData")]
    public class UrchiriunsCustomAnimationData : CustomAnimationData
    {
        /// <summary>
        /// Uses plain PlayAnimation rather than the forced variant. [0.33, 0.66] gives IdleHalfHP,
        /// above 0.66 gives Idle, and below 0.33 the current animation is left alone; for example,
        /// 0.5 plays IdleHalfHP.
        /// </summary>
        public override void OnReceiveCorruption(SpriteControl spriteControl, CorruptionStats corruptionStats, AnimationData animationData)
        {
            float percentage = corruptionStats.GetCorruptionPercentage();
            if (percentage >= 0.33f && percentage <= 0.66f)
            {
                spriteControl.PlayAnimation(AnimationType.IdleHalfHP, AnimationChangeType.StayInTheNewAnimationLooping);
            }
            else if (percentage > 0.66f)
            {
                spriteControl.PlayAnimation(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping);
            }
        }

        /// <summary>
        /// Returns true whenever it picked an idle, which happens at or below 0.66. For example,
        /// 0.5 plays IdleHalfHP and 0.2 plays IdleAlmostDead. Above 0.66 nothing plays and it
        /// returns false.
        /// </summary>
        public override bool OnReceivePurify(SpriteControl spriteControl, CorruptionStats corruptionStats, AnimationData animationData)
        {
            float percentage = corruptionStats.GetCorruptionPercentage();
            if (percentage <= 0.66f)
            {
                if (percentage >= 0.33f)
                {
                    spriteControl.PlayAnimation(AnimationType.IdleHalfHP, AnimationChangeType.StayInTheNewAnimationLooping);
                }
                else
                {
                    spriteControl.PlayAnimation(AnimationType.IdleAlmostDead, AnimationChangeType.StayInTheNewAnimationLooping);
                }
                return true;
            }
            return false;
        }

        public override void OnActivateDice(GameObject source)
        {
        }
    }
}
