// Stand-in for DOTween (DG.Tweening): tweens run on the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only six eases exist in this stub, while DOTween's Ease has many more, such as InQuad,
    /// OutCubic and OutElastic.
    /// </summary>
    public enum Ease { Linear, InOutSine, OutQuad, InOutQuad, OutQuart, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    // A tween's clock: elapsed time since its start (delay included), loops, callbacks.
    public abstract class Tween
    {
        public TweenCallback onComplete;
        /// <summary>
        /// onUpdate and onStepComplete are internal in this stub, while DOTween exposes them as
        /// public fields beside onComplete, so here they can only be set through OnUpdate or
        /// TweenParams.
        /// </summary>
        internal TweenCallback onUpdate, onStepComplete;
        internal object target;
        internal float duration, delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal bool autoKill = true, isIndependentUpdate, isSpeedBased, isRelative, inSequence;
        internal bool active = true, playing = true, started, complete;
        float elapsed;
        int completedLoops, loopIndex;

        // Captures start values once the delay has passed.
        internal virtual void Startup() { }
        // Sets the animated value at a fraction (0..1) of one loop.
        internal abstract void Apply(float fraction);
        internal virtual void RewindValues() => Apply(0f);
        internal virtual void RestartLoop() { }
        internal virtual void Killed() { }

        internal void Advance(float deltaTime)
        {
            if (active && playing && !complete) Evaluate(elapsed + deltaTime);
        }

        internal void Evaluate(float time)
        {
            elapsed = time;
            if (!started)
            {
                if (elapsed < delay) return;
                started = true;
                Startup();
            }
            float t = Math.Max(0f, elapsed - delay);
            bool infinite = loops < 0 && duration > 0f;
            int total = infinite ? int.MaxValue : Math.Max(loops, 1);
            bool done = !infinite && t >= duration * total;
            int loopsDone = done ? total : (int)(t / duration);
            int index = done ? total - 1 : loopsDone;
            float fraction = duration > 0f ? (done ? 1f : (t - loopsDone * duration) / duration) : 1f;
            if (loopType == LoopType.Yoyo && index % 2 == 1) fraction = 1f - fraction;
            if (index != loopIndex)
            {
                bool restart = index > loopIndex && loopType == LoopType.Restart;
                loopIndex = index;
                if (restart) RestartLoop();
            }
            Apply(fraction);
            onUpdate?.Invoke();
            if (loopsDone < completedLoops) completedLoops = loopsDone;
            while (completedLoops < loopsDone && active)
            {
                completedLoops++;
                onStepComplete?.Invoke();
            }
            if (!done) complete = false;
            else if (!complete && active)
            {
                complete = true;
                onComplete?.Invoke();
                if (autoKill && !inSequence) Kill();
            }
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !this.complete)
            {
                if (!started) { started = true; Startup(); }
                Apply(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0f : 1f);
                this.complete = true;
                onComplete?.Invoke();
            }
            active = false;
            Killed();
        }

        /// <summary>
        /// Play and Pause return nothing here, while DOTween's Play and Pause return the tween so
        /// calls can be chained.
        /// </summary>
        public void Play()
        {
            if (active) playing = true;
        }

        public void Pause() => playing = false;

        public void Rewind()
        {
            elapsed = 0f;
            completedLoops = loopIndex = 0;
            complete = false;
            playing = false;
            if (started) RewindValues();
        }

        /// <summary>
        /// This stub's Restart takes no includeDelay or changeDelayTo argument, while DOTween's
        /// Restart accepts both.
        /// </summary>
        public void Restart()
        {
            if (!active) return;
            Rewind();
            playing = true;
        }

        public void Goto(float to, bool andPlay = false)
        {
            if (!active) return;
            if (!started) { started = true; Startup(); }
            Evaluate(delay + to);
            playing = andPlay;
        }

        public bool IsPlaying() => active && playing && !complete;

        public CustomYieldInstruction WaitForCompletion() => new WaitForTween(this);

        sealed class WaitForTween : CustomYieldInstruction
        {
            readonly Tween tween;
            public WaitForTween(Tween tween) { this.tween = tween; }
            public override bool keepWaiting => tween.active && !tween.complete;
        }
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(float duration, Action startup, Action<float> apply)
        {
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            TweenManager.Add(this);
        }

        internal override void Startup() => startup?.Invoke();
        internal override void Apply(float fraction) => apply(easeCurve != null ? easeCurve.Evaluate(fraction) : Easing.Evaluate(ease, fraction));
    }

    // A tween from a getter's value to an end value: the start is read when the tween starts.
    static class ValueTween
    {
        internal static Tweener Create<T>(DOGetter<T> getter, DOSetter<T> setter, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, float> distance)
        {
            T start = default;
            Tweener tween = null;
            tween = new Tweener(duration, () =>
            {
                start = getter();
                if (tween.isRelative) end = add(start, end);
                if (tween.isSpeedBased && tween.duration > 0f) tween.duration = distance(start, end) / tween.duration;
            }, t => setter(lerp(start, end, t)));
            return tween;
        }

        internal static Tweener Float(DOGetter<float> getter, DOSetter<float> setter, float end, float duration) =>
            Create(getter, setter, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => Math.Abs(b - a));

        internal static Tweener Vector2(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 end, float duration) =>
            Create(getter, setter, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, UnityEngine.Vector2.Distance);

        internal static Tweener Vector3(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration) =>
            Create(getter, setter, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, UnityEngine.Vector3.Distance);

        internal static Tweener Color(DOGetter<Color> getter, DOSetter<Color> setter, Color end, float duration) =>
            Create(getter, setter, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => Math.Abs(b.a - a.a));

        // Euler angles: Fast takes each axis the short way round, FastBeyond360 turns by the whole difference.
        internal static Tweener Euler(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 end, float duration, RotateMode mode) =>
            Create(() => getter().eulerAngles, v => setter(Quaternion.Euler(v)), end, duration,
                (a, b, t) => a + (mode == RotateMode.Fast ? Shortest(b - a) : b - a) * t, (a, b) => a + b, UnityEngine.Vector3.Distance);

        static Vector3 Shortest(Vector3 d) => new Vector3(Wrap(d.x), Wrap(d.y), Wrap(d.z));
        static float Wrap(float angle)
        {
            angle %= 360f;
            if (angle > 180f) angle -= 360f;
            if (angle < -180f) angle += 360f;
            return angle;
        }
    }

    static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutSine: return -(float)(Math.Cos(Math.PI * t) - 1.0) / 2f;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                case Ease.OutQuart: return 1f - (float)Math.Pow(1f - t, 4);
                case Ease.OutBack:
                    const float c1 = 1.70158f, c3 = c1 + 1f;
                    return 1f + c3 * (float)Math.Pow(t - 1f, 3) + c1 * (float)Math.Pow(t - 1f, 2);
                default: return t;
            }
        }
    }

    // Advances the live top-level tweens once a frame.
    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager() => EngineLoop.Resetting += tweens.Clear;

        internal static void Add(Tween tween)
        {
            EngineLoop.OnFrame -= Update;
            EngineLoop.OnFrame += Update;
            tweens.Add(tween);
        }

        internal static List<Tween> Live()
        {
            tweens.RemoveAll(t => !t.active || t.inSequence);
            return new List<Tween>(tweens);
        }

        static void Update()
        {
            foreach (Tween tween in Live())
            {
                if (tween.target is UnityEngine.Object o && o == null) { tween.Kill(); continue; }
                tween.Advance(tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }
}
