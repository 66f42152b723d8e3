using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Delayed calls run as coroutines on the given behaviour, so they stop if its object is
/// deactivated or it is destroyed. Frame waits count every frame, paused (timeScale 0) or not,
/// whatever ignoreTimeScale says: resuming from a pause waits a frame with it false.
/// </summary>
public static class InvokeAlternatives
{
    public static Coroutine Invoke(this MonoBehaviour mono, float delay, UnityAction action)
    {
        return mono.StartCoroutine(InvokeRoutine(new WaitForSeconds(delay), action));
    }

    public static Coroutine InvokeRealtime(MonoBehaviour mono, float delay, UnityAction action)
    {
        return mono.StartCoroutine(InvokeRoutine(new WaitForSecondsRealtime(delay), action));
    }

    public static Coroutine InvokeAfterFrame(this MonoBehaviour mono, UnityAction action, bool ignoreTimeScale = true)
    {
        return InvokeAfterMultipleFrames(mono, 1, action, ignoreTimeScale);
    }

    public static Coroutine InvokeAfterMultipleFrames(this MonoBehaviour mono, int frames, UnityAction action, bool ignoreTimeScale = true)
    {
        return mono.StartCoroutine(InvokeRoutine(WaitForFrames(frames, ignoreTimeScale), action));
    }

    public static IEnumerator WaitOneFrame(bool ignoreTimeScale = true)
    {
        return WaitForFrames(1, ignoreTimeScale);
    }

    public static IEnumerator WaitForFrames(int frames, bool ignoreTimeScale = true)
    {
        int counted = 0;
        while (counted < frames)
        {
            yield return null;
            counted++;
        }
    }

    private static IEnumerator InvokeRoutine(object wait, UnityAction action)
    {
        yield return wait;
        action.Invoke();
    }
}

public static class InvokeAlternativesExtensions
{
    /// <summary>
    /// Same as InvokeAlternatives.Invoke, called on the behaviour that runs it.
    /// </summary>
    public static Coroutine InvokeAlternatives(this MonoBehaviour mono, float delay, UnityAction action)
    {
        return global::InvokeAlternatives.Invoke(mono, delay, action);
    }
}
