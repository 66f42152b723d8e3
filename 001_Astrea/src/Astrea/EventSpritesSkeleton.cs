/*
 * Shows an event's animated Spine picture on a UI skeleton. Initialize swaps in the given skeleton
 * data and rebuilds the graphic, then picks the animation. With a follow-up animation, the
 * starting one plays once and the follow-up loops; with only a starting animation, that one loops.
 * Positioning uses the event's custom position or this component's default, and is skipped when
 * disableInitializePositioning is set.
 */
using NaughtyAttributes;
using System.Collections;
using UnityEngine;
using Spine.Unity;
using Spine;

namespace Astrea
{
    public class EventSpritesSkeleton : MonoBehaviour
    {
        [SerializeField] protected SkeletonGraphic skeletonGraphic;
        [SerializeField] [HideIf("disableInitializePositioning")] private Vector2 defaultEventSpritesPosition;
        [SerializeField] private bool disableInitializePositioning;

        public SkeletonGraphic SkeletonGraphic { get { return skeletonGraphic; } }

        public virtual void Initialize(ButtonCustomEventSetup buttonCustomEventSetup, SkeletonDataAsset skeletonDataAsset, string customStartingAnimationName, string afterStartingAnimationAnimationName)
        {
            skeletonGraphic.skeletonDataAsset = skeletonDataAsset;
            skeletonGraphic.Initialize(true);

            if (afterStartingAnimationAnimationName != "")
                StartCoroutine(AfterStartingAnimationCoroutine(customStartingAnimationName, afterStartingAnimationAnimationName));
            else if (customStartingAnimationName != "")
                skeletonGraphic.AnimationState.SetAnimation(0, customStartingAnimationName, true);

            if (!disableInitializePositioning)
            {
                if (buttonCustomEventSetup.EnableCustomEventSpritesPosition)
                    skeletonGraphic.rectTransform.localPosition = buttonCustomEventSetup.CustomEventSpritesPosition;
                else
                    skeletonGraphic.rectTransform.localPosition = defaultEventSpritesPosition;
            }
        }

        /// <summary>
        /// Runs on track 0: the starting animation plays once, the coroutine waits for it to
        /// complete, and then the follow-up replaces it and loops.
        /// </summary>
        public IEnumerator AfterStartingAnimationCoroutine(string customStartingAnimationName, string afterStartingAnimationAnimationName)
        {
            TrackEntry trackEntry = skeletonGraphic.AnimationState.SetAnimation(0, customStartingAnimationName, false);
            yield return new WaitForSpineAnimationComplete(trackEntry);
            skeletonGraphic.AnimationState.SetAnimation(0, afterStartingAnimationAnimationName, true);
        }
    }
}
