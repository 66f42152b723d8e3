// Stand-in for the Spine runtime (Spine): skeleton data and animation tracks; an animation set on a track completes after its duration (1 s unless the data gives one).
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public Animation(string name) { Name = name; }
        public string Name { get; }
        public float Duration { get; set; } = 1f;
    }

    // Animations are made on first look-up, each with the default duration until the data sets one.
    public class SkeletonData
    {
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) return null;
            if (!animations.TryGetValue(animationName, out Animation animation))
                animations[animationName] = animation = new Animation(animationName);
            return animation;
        }
    }

    public class TrackEntry
    {
        readonly bool loop;
        float trackTime;
        int completions;

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            this.loop = loop;
        }

        public Animation Animation { get; }
        public float MixDuration { get; set; }

        // Moving the track time doesn't raise Complete for the ends it skips.
        public float TrackTime
        {
            get => trackTime;
            set { trackTime = value; completions = Reached(); }
        }

        // Raised when the animation reaches its end, and again at each loop's end when it loops.
        public event AnimationState.TrackEntryDelegate Complete;

        int Reached()
        {
            float duration = Animation?.Duration ?? 0f;
            int reached = duration <= 0f ? 1 : (int)(trackTime / duration);
            return loop ? reached : Math.Min(reached, 1);
        }

        internal void Advance(float delta)
        {
            trackTime += delta;
            int reached = Reached();
            while (completions < reached)
            {
                completions++;
                Complete?.Invoke(this);
            }
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data) { this.data = data ?? new SkeletonData(); }

        public float TimeScale { get; set; } = 1f;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            return tracks[trackIndex] = new TrackEntry(data.FindAnimation(animationName), loop);
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        internal void ClearTracks() => tracks.Clear();

        internal void Update(float delta)
        {
            foreach (TrackEntry entry in tracks.ToArray())
                entry?.Advance(delta * TimeScale);
        }
    }
}
