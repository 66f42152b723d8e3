// Stand-in for spine-unity (Spine.Unity): skeleton components whose animation state advances in their Update; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        SkeletonData skeletonData;

        /// <summary>
        /// Gives one empty SkeletonData, made on the first call and kept; spine-unity reads it from
        /// the asset's skeleton file, and quiet only mutes its error logs.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet) => skeletonData ??= new SkeletonData();
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Spine.AnimationState state;

        public Spine.AnimationState AnimationState => state;
        public string AnimationName => state?.GetCurrent(0)?.Animation?.Name;

        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            state = new Spine.AnimationState(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : null);
        }

        public void ClearState() => state?.ClearTracks();

        void Awake() => Initialize(false);
        void Update() => state?.Update(Time.deltaTime);
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;

        public Spine.AnimationState AnimationState { get; private set; }

        public void Initialize(bool overwrite)
        {
            if (AnimationState != null && !overwrite) return;
            AnimationState = new Spine.AnimationState(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : null);
            // The starting animation is set without looping here, whereas spine-unity's
            // SkeletonGraphic loops it when its startingLoop field is set.
            if (!string.IsNullOrEmpty(startingAnimation)) AnimationState.SetAnimation(0, startingAnimation, false);
        }

        protected override void Awake() => Initialize(false);
        void Update() => AnimationState?.Update(Time.deltaTime);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : PropertyAttribute
    {
        public string dataField;
        public bool includeNone;

        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true)
        {
            this.dataField = dataField;
            this.includeNone = includeNone;
        }
    }

    // Waits until the track entry raises Complete (a looping entry: its first loop).
    public class WaitForSpineAnimationComplete : CustomYieldInstruction
    {
        bool done;

        public WaitForSpineAnimationComplete(TrackEntry trackEntry)
        {
            if (trackEntry == null) done = true;
            else trackEntry.Complete += _ => done = true;
        }

        public override bool keepWaiting => !done;
    }
}
