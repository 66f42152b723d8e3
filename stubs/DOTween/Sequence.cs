// Stand-in for DOTween (DG.Tweening): a Sequence plays its children on its own timeline.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// Only Append, Join, AppendInterval and AppendCallback exist here, while DOTween's Sequence
    /// also offers Insert, Prepend and the other builders.
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();
        float lastAppendAt;

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        public Sequence Append(Tween tween)
        {
            lastAppendAt = duration;
            return Add(duration, tween);
        }

        public Sequence Join(Tween tween) => Add(lastAppendAt, tween);

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        Sequence Add(float at, Tween tween)
        {
            tween.inSequence = true;
            items.Add(new Item { at = at, tween = tween });
            duration = Math.Max(duration, at + Span(tween));
            return this;
        }

        static float Span(Tween tween) => tween.delay + tween.duration * Math.Max(tween.loops, 1);

        internal override void Apply(float fraction)
        {
            float time = Easing.Evaluate(ease, fraction) * duration;
            foreach (Item item in items.ToArray())
            {
                if (!active) return;
                float local = time - item.at;
                if (item.callback != null)
                {
                    if (local >= 0f && !item.fired) { item.fired = true; item.callback(); }
                }
                else if (item.tween.active && (local >= 0f || item.tween.started) && !(item.tween.complete && local >= Span(item.tween)))
                {
                    item.tween.Evaluate(Math.Max(local, 0f));
                }
            }
        }

        internal override void RewindValues()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].fired = false;
                items[i].tween?.Rewind();
            }
        }

        internal override void RestartLoop() => RewindValues();

        internal override void Killed()
        {
            foreach (Item item in items) item.tween?.Kill();
        }
    }
}
