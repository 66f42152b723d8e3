/*
 * Alpha fades and blinks for a SpriteRenderer that work on its color property rather than a
 * property block. Each animation passes CoroutineUtility.CurveRoutine a callback that lerps
 * between a start alpha and the target. The callback writes the result through SetAlpha, which
 * assigns a color with the new alpha back to the renderer.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public static class SpriteRendererExtensions
{
    /// <summary>
    /// color is a struct property, so the changed value has to be assigned back to take effect.
    /// </summary>
    public static void SetAlpha(this SpriteRenderer render, float alpha)
    {
        render.color = render.color.SetAlpha(alpha);
    }
    
    /// <summary>
    /// Returns CurveRoutine's enumerator directly, so the start alpha is the sprite's alpha at call
    /// time.
    /// </summary>
    public static IEnumerator FadeSprite(this SpriteRenderer renderer, float targetAlpha, float duration,
        AnimationCurve curve)
    {
        var startingAlpha = renderer.Alpha();

        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        });
    }
    
    public static IEnumerator FadeSprite(this SpriteRenderer renderer, float targetAlpha, float duration,
        AnimationCurve curve, System.Action endAction)
    {
        var startingAlpha = renderer.Alpha();

        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        }, endAction);
    }

    public static IEnumerator FadeSprite(this SpriteRenderer renderer, float targetAlpha, float duration)
    {
        var startingAlpha = renderer.Alpha();
        return CoroutineUtility.CurveRoutine(duration, (t, v) =>
        {
            renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        });
    }
    
    public static IEnumerator FadeSprite(this SpriteRenderer renderer, float targetAlpha, float duration, System.Action endAction)
    {
        var startingAlpha = renderer.Alpha();
        return CoroutineUtility.CurveRoutine(duration, (t, v) =>
        {
            renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        }, endAction);
    }

    /// <summary>
    /// This is an iterator, so the start alpha is read when the coroutine first steps. Each cycle
    /// rises from that alpha to targetAlpha at its midpoint and falls back, for example from 1 to 0
    /// and back to 1; a cycles value of zero or less does nothing.
    /// </summary>
    public static IEnumerator BlinkSprite(this SpriteRenderer renderer, float targetAlpha, float duration, int cycles)
    {
        var startingAlpha = renderer.Alpha();
        var curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);

        for (var i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
            });
        }
    }

    /// <summary>
    /// The alpha of the sprite's tint color, which is where every fade and blink above starts.
    /// </summary>
    public static float Alpha(this SpriteRenderer renderer) => renderer.color.a;
}
