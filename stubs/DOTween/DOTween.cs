// Stand-in for DOTween (DG.Tweening): the static entry points, TweenParams and the tween settings.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            ValueTween.Float(getter, setter, endValue, duration);

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            ValueTween.Vector2(getter, setter, endValue, duration);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            ValueTween.Vector3(getter, setter, endValue, duration);

        public static Tweener To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration) =>
            ValueTween.Euler(getter, setter, endValue, duration, RotateMode.Fast);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            ValueTween.Color(getter, setter, endValue, duration);

        public static Sequence Sequence() => new Sequence();

        // Kills the tweens whose target is targetOrId.
        public static int Kill(object targetOrId)
        {
            int count = 0;
            // Tweens match only by target here, and there is no complete argument, while
            // DOTween.Kill also matches ids and can complete the tweens before killing them.
            foreach (Tween tween in TweenManager.Live())
                if (Equals(tween.target, targetOrId)) { tween.Kill(); count++; }
            return count;
        }

        /// <summary>
        /// includeDelay is ignored in this stub: each matching tween's elapsed time goes back to
        /// zero with its delay included, where DOTween can rewind to the end of the delay instead.
        /// </summary>
        public static int Rewind(object targetOrId, bool includeDelay = true)
        {
            int count = 0;
            foreach (Tween tween in TweenManager.Live())
                if (Equals(tween.target, targetOrId)) { tween.Rewind(); count++; }
            return count;
        }
    }

    public class TweenParams
    {
        Ease? ease;
        int? loops;
        LoopType loopType;
        float? delay;
        bool? speedBased, relative, autoKill;
        TweenCallback onComplete, onStepComplete;

        public TweenParams SetEase(Ease ease) { this.ease = ease; return this; }
        public TweenParams SetLoops(int loops, LoopType loopType = LoopType.Restart) { this.loops = loops; this.loopType = loopType; return this; }
        public TweenParams SetDelay(float delay) { this.delay = delay; return this; }
        public TweenParams SetSpeedBased(bool isSpeedBased) { speedBased = isSpeedBased; return this; }
        public TweenParams SetRelative(bool isRelative) { relative = isRelative; return this; }
        public TweenParams SetAutoKill(bool autoKillOnCompletion) { autoKill = autoKillOnCompletion; return this; }
        public TweenParams OnComplete(TweenCallback action) { onComplete = action; return this; }
        public TweenParams OnStepComplete(TweenCallback action) { onStepComplete = action; return this; }

        internal void ApplyTo(Tween tween)
        {
            if (ease.HasValue) { tween.ease = ease.Value; tween.easeCurve = null; }
            if (loops.HasValue) { tween.loops = loops.Value; tween.loopType = loopType; }
            if (delay.HasValue) tween.delay = delay.Value;
            if (speedBased.HasValue) tween.isSpeedBased = speedBased.Value;
            if (relative.HasValue) tween.isRelative = relative.Value;
            if (autoKill.HasValue) tween.autoKill = autoKill.Value;
            if (onComplete != null) tween.onComplete = onComplete;
            if (onStepComplete != null) tween.onStepComplete = onStepComplete;
        }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) => t != null && t.active;
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween { tweenParams.ApplyTo(t); return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.easeCurve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.easeCurve = animCurve; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
    }
}
