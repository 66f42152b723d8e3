/*
 * Extension overloads that build fade coroutines for a CanvasGroup. Each one ends in the last
 * overload, which hands the work to CoroutineUtility.CurveRoutine. The caller must start the
 * returned enumerator, for example with StartCoroutine.
 */
using System;
using System.Collections;
using UnityEngine;

public static class CanvasGroupExtensions
{
    /// <summary>
    /// Fades alpha from its current value to the given one; a null curve fades linearly.
    /// </summary>
    public static IEnumerator FadeCanvasGroupCoroutine(this CanvasGroup canvasGroup, float duration, float alpha, AnimationCurve curve = null, Action endAction = null)
    {
        return canvasGroup.FadeCanvasGroupCoroutine(duration, alpha, false, curve, endAction);
    }

    public static IEnumerator FadeCanvasGroupCoroutine(this CanvasGroup canvasGroup, float duration, float alpha, Action endAction)
    {
        return canvasGroup.FadeCanvasGroupCoroutine(duration, alpha, false, null, endAction);
    }

    /// <summary>
    /// linearCurve false eases in and out (flat tangents at both ends).
    /// </summary>
    public static IEnumerator FadeCanvasGroupCoroutine(this CanvasGroup canvasGroup, float duration, float alpha, bool isRealtime, bool linearCurve)
    {
        AnimationCurve curve = linearCurve ? CoroutineUtility.LinearCurve() : new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        return canvasGroup.FadeCanvasGroupCoroutine(duration, alpha, isRealtime, curve);
    }

    public static IEnumerator FadeCanvasGroupCoroutine(this CanvasGroup canvasGroup, float duration, float alpha, bool isRealtime, AnimationCurve curve = null, Action endAction = null)
    {
        // The start alpha is read when the method is called, not when the coroutine first runs, so
        // a change made before the coroutine starts is overwritten.
        float startingAlpha = canvasGroup.alpha;
        return CoroutineUtility.CurveRoutine(duration, curve ?? CoroutineUtility.LinearCurve(), (t, v) =>
        {
            // With a start of 0.2, a target of 1 and a curve value of 0.5, alpha becomes 0.2 + 0.8
            // × 0.5 = 0.6.
            canvasGroup.alpha = startingAlpha + (alpha - startingAlpha) * v;
        }, endAction, isRealtime);
    }
}
