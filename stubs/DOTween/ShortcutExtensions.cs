// Stand-in for DOTween (DG.Tweening): the shortcut tweens on transforms and components.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random shakeRandom = new System.Random(1);

        internal static Tweener On(object target, Tweener tween)
        {
            tween.target = target;
            return tween;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            On(target, ValueTween.Vector3(() => target.position, v => target.position = v, endValue, duration));

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            On(target, ValueTween.Float(() => target.position.x, x => { Vector3 p = target.position; p.x = x; target.position = p; }, endValue, duration));

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            On(target, ValueTween.Vector3(() => target.localPosition, v => target.localPosition = v, endValue, duration));

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            On(target, ValueTween.Float(() => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration));

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            On(target, ValueTween.Float(() => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration));

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            On(target, ValueTween.Vector3(() => target.localScale, v => target.localScale = v, endValue, duration));

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            On(target, ValueTween.Euler(() => target.localRotation, q => target.localRotation = q, endValue, duration, mode));

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = Quaternion.identity;
            return On(target, new Tweener(duration, () => start = target.localRotation,
                t => target.localRotation = Quaternion.Slerp(start, endValue, t)));
        }

        // The scale swings around its start value and settles back on it.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration)
        {
            Vector3 start = Vector3.one;
            // There are no vibrato or elasticity arguments here, and the swing is always five full
            // sine cycles fading linearly to zero, while DOTween builds its punch from those
            // arguments.
            return On(target, new Tweener(duration, () => start = target.localScale,
                t => target.localScale = start + punch * ((float)Math.Sin(t * Math.PI * 10.0) * (1f - t))));
        }

        // The position jumps to random offsets within strength and ends on its start value.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            Vector3 start = Vector3.zero;
            // vibrato, randomness and snapping are ignored in this stub, and a new random offset
            // is drawn on each update, while DOTween uses them to set the number of shakes, their
            // spread and whether positions snap to whole numbers.
            return On(target, new Tweener(duration, () => start = target.position, t =>
            {
                float scale = t >= 1f ? 0f : fadeOut ? 1f - t : 1f;
                Vector3 offset = new Vector3(strength.x * Next(), strength.y * Next(), strength.z * Next()) * scale;
                target.position = start + offset;
            }));
        }

        static float Next() => (float)(shakeRandom.NextDouble() * 2.0 - 1.0);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            On(target, ValueTween.Vector2(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration));

        /// <summary>
        /// There is no complete argument here, unlike DOTween's DOKill, which can complete the
        /// tweens before killing them.
        /// </summary>
        public static int DOKill(this Component target) => DOTween.Kill(target);
    }
}
