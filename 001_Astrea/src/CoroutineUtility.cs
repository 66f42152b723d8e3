/*
 * Static helpers for timed coroutines: curve-driven updates, a move along an arc, a delayed
 * wait-then-act, and a random shake. Every CurveRoutine overload forwards to the one that takes
 * stopWhen. That overload advances elapsed time each frame and calls update with t and the curve's
 * value. Routines returned as IEnumerator must be started by the caller, while WaitUntil and
 * ShakeRoutine start their own on the given MonoBehaviour.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

/// <summary>
/// Coroutines driven by a duration and a curve. The update receives the normalized time t (0 to 1)
/// and the curve's value at t.
/// </summary>
public static class CoroutineUtility
{
    public static AnimationCurve LinearCurve()
    {
        // Tangents of 1 at both keys keep the curve a straight line, so its value equals t.
        return new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
    }

    public static IEnumerator CurveRoutine(float duration, Action<float, float> update, Action endAction = null)
    {
        return CurveRoutine(duration, LinearCurve(), null, update, endAction, false);
    }

    public static IEnumerator CurveRoutine(float duration, AnimationCurve curve, Action<float, float> update, bool isRealtime)
    {
        return CurveRoutine(duration, curve, null, update, null, isRealtime);
    }

    public static IEnumerator CurveRoutine(float duration, AnimationCurve curve, Action<float, float> update, Action endAction = null, bool isRealtime = false)
    {
        return CurveRoutine(duration, curve, null, update, endAction, isRealtime);
    }

    /// <summary>
    /// stopWhen, when given, ends the routine early without calling endAction.
    /// </summary>
    public static IEnumerator CurveRoutine(float duration, AnimationCurve curve, Func<bool> stopWhen, Action<float, float> update, Action endAction, bool isRealtime = false)
    {
        float elapsed = 0f;
        // A duration of zero or less skips the loop, so update runs once with t = 1 and the
        // routine finishes on its first step.
        while (elapsed < duration)
        {
            if (stopWhen != null && stopWhen()) yield break;
            float t = elapsed / duration;
            update(t, curve.Evaluate(t));
            // Elapsed time grows only after the frame yield, so the first update sees t = 0. With
            // a duration of 1 and frames of 0.4 s, t runs 0, 0.4, 0.8, then the final call uses 1.
            yield return null;
            elapsed += isRealtime ? Time.unscaledDeltaTime : Time.deltaTime;
        }
        // stopWhen is checked once more, so a stop raised during the last frame skips both the
        // final update and endAction.
        if (stopWhen != null && stopWhen()) yield break;
        update(1f, curve.Evaluate(1f));
        endAction?.Invoke();
    }

    /// <summary>
    /// Moves target from start to end along the curve, lifted by an arc that peaks at height
    /// halfway.
    /// </summary>
    public static IEnumerator MoveRoutineWithArc(float duration, AnimationCurve curve, Func<bool> stopWhen, Transform target, Vector3 start, Vector3 end, float height, Action endAction)
    {
        return CurveRoutine(duration, curve, stopWhen, (t, v) =>
        {
            // 4·v·(1−v) is 0 at v = 0 and v = 1 and reaches 1 at v = 0.5, so the lift peaks at
            // height; v = 0.25 gives 0.75 × height. The arc follows the curve value rather than t,
            // and LerpUnclamped lets a curve outside 0–1 overshoot the endpoints.
            target.position = Vector3.LerpUnclamped(start, end, v) + Vector3.up * (height * 4f * v * (1f - v));
        }, endAction);
    }

    public static Coroutine WaitUntil(MonoBehaviour mono, Func<bool> func, float delay, UnityAction action)
    {
        return mono.StartCoroutine(WaitUntilRoutine(func, delay, action));
    }

    private static IEnumerator WaitUntilRoutine(Func<bool> func, float delay, UnityAction action)
    {
        // WaitForSeconds uses scaled time. The condition is then polled every frame, and action
        // runs once it holds.
        if (delay > 0f) yield return new WaitForSeconds(delay);
        yield return new WaitUntil(func);
        action.Invoke();
    }

    #region Shake
    private const float DefaultShakeDuration = 0.3f;
    private const float DefaultShakePower = 0.1f;

    public static Coroutine ShakeRoutine(MonoBehaviour mono, Transform transform)
    {
        return ShakeRoutine(mono, transform, DefaultShakeDuration, DefaultShakePower);
    }

    public static Coroutine ShakeRoutine(MonoBehaviour mono, Transform transform, Action endAction)
    {
        return ShakeRoutine(mono, transform, DefaultShakeDuration, DefaultShakePower, null, endAction);
    }

    public static Coroutine ShakeRoutine(MonoBehaviour mono, Transform transform, float duration, float power, AnimationCurve curve = null, Action endAction = null)
    {
        return mono.StartCoroutine(ShakeRoutineEnumerator(transform, duration, power, curve, endAction));
    }

    public static IEnumerator ShakeRoutineEnumerator(Transform transform, float duration, float power, Action endAction)
    {
        return ShakeRoutineEnumerator(transform, duration, power, null, endAction);
    }

    /// <summary>
    /// Offsets the local position randomly within power (scaled by the curve, when given) and puts
    /// it back where it started at the end.
    /// </summary>
    public static IEnumerator ShakeRoutineEnumerator(Transform transform, float duration, float power, AnimationCurve curve, Action endAction)
    {
        // The origin is taken once at the start, so offsets never add up; each frame places the
        // transform at a fresh random offset around it in x and y only.
        Vector3 origin = transform.localPosition;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            // A destroyed transform ends the shake without calling endAction.
            if (transform == null) yield break;
            // With power 0.1 and a curve falling from 1 to 0, the jitter starts at ±0.1 and dies
            // away.
            float amount = power * (curve != null ? curve.Evaluate(elapsed / duration) : 1f);
            transform.localPosition = origin + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0f);
            yield return null;
            elapsed += Time.deltaTime;
        }
        // After the loop, endAction runs even if the transform was destroyed during the last
        // frame; only the reset is skipped.
        if (transform != null) transform.localPosition = origin;
        endAction?.Invoke();
    }
    #endregion
}
