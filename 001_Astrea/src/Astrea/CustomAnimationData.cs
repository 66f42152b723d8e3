/*
 * Base class for the per-unit animation overrides that AnimationData forwards its hooks to. Every
 * method here is a neutral default for subclasses to override.
 */
namespace Astrea
{
    using System.Collections;
    using UnityEngine;

    public class CustomAnimationData : ScriptableObject
    {
        public virtual void OnReceiveCorruption(SpriteControl spriteControl, CorruptionStats corruptionStats, AnimationData animationData) { }

        public virtual bool OnReceivePurify(SpriteControl spriteControl, CorruptionStats corruptionStats, AnimationData animationData) { return false; }

        public virtual void OnActivateDice(GameObject source) { }

        /// <summary>
        /// AnimationType.Null signals that no override applies, and AnimationData passes it
        /// straight back to its caller.
        /// </summary>
        public virtual AnimationType GetCustomAttackAnimationType(SpriteControl spriteControl, EnemySFXData enemySFXData) { return AnimationType.Null; }

        public virtual AnimationType GetCustomOvercorruptAnimationType(SpriteControl spriteControl, EnemySFXData enemySFXData) { return AnimationType.Null; }

        public virtual void AfterVanishAnimationLogic(SpriteControl spriteControl) { }

        /// <summary>
        /// The default coroutine waits one frame and then ends.
        /// </summary>
        public virtual IEnumerator CustomBeingPurifiedAnimationCoroutine(SpriteControl spriteControl) { yield return null; }

        public virtual AnimationType GetCustomStartingAnimationType(GameObject animationOwner) { return AnimationType.Null; }
    }
}
