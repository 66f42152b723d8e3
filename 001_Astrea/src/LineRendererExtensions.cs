using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Class contains static extension methods for the Unity Line Renderer class.
/// </summary>
public static class LineRendererExtensions
{
    /// <summary>
    /// Extension method. Instantly changes the target alpha across all alpha keys.
    /// </summary>
    public static void SetAlphaKeys(this LineRenderer renderer, float targetAlpha)
    {
        // The key array and the gradient are both assigned back at the end, because the renderer
        // only takes the change once colorGradient is set.
        var g = renderer.colorGradient;
        var alphaKeys = g.alphaKeys;

        for (int i = 0; i < renderer.colorGradient.alphaKeys.Length; i++)
        {
            alphaKeys[i].alpha = targetAlpha;
        }

        g.alphaKeys = alphaKeys;
        renderer.colorGradient = g;
    }

    /// <summary>
    /// Extension method. Provides the capability to tween between the renderer's current alpha to the target alpha and create a coroutine with it.
    /// Weakness: Because this uses a curve to interpolate between alpha values, the line may be changing color and already has in its begin state, because its
    /// fading out or something, the fading will speed up as a result.
    /// </summary>
    /// <param name="targetAlpha"> Target Alpha</param>
    /// <param name="duration"> Duration </param>
    /// <param name="curve"> Curve </param>
    public static IEnumerator FadeLine(this LineRenderer renderer, float targetAlpha, float duration, AnimationCurve curve)
    {
        // This method is not an iterator, so the starting keys are captured when it is called, not
        // when the coroutine first runs.
        var g = renderer.colorGradient;

        GradientAlphaKey[] startingAlphaKey = g.alphaKeys;

        GradientAlphaKey[] alphaKeys = g.alphaKeys;

        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            for (int i = 0; i < renderer.colorGradient.alphaKeys.Length; i++)
            {
                // The lerp uses v, the curve's output, which Mathf.Lerp clamps to 0..1. Each key
                // keeps its own starting alpha.
                alphaKeys[i].alpha = Mathf.Lerp(startingAlphaKey[i].alpha, targetAlpha, v);
                g.alphaKeys = alphaKeys;
                renderer.colorGradient = g;
            }
        });
    }

    /// <summary>
    /// Extension method. Provides the capability to tween between the renderer's current alpha to the target alpha and create a coroutine with it.
    /// </summary>
    /// <param name="targetAlpha">Target Alpha</param>
    /// <param name="duration">Duration</param>
    public static IEnumerator FadeLine(this LineRenderer renderer, float targetAlpha, float duration)
    {
        // Same as the curve overload, but the curve-less CurveRoutine is used. The starting keys
        // are still captured at call time.
        var g = renderer.colorGradient;

        GradientAlphaKey[] startingAlphaKey = g.alphaKeys;

        GradientAlphaKey[] alphaKeys = g.alphaKeys;

        return CoroutineUtility.CurveRoutine(duration, (t, v) =>
        {
            for (int i = 0; i < renderer.colorGradient.alphaKeys.Length; i++)
            {
                alphaKeys[i].alpha = Mathf.Lerp(startingAlphaKey[i].alpha, targetAlpha, v);
                g.alphaKeys = alphaKeys;
                renderer.colorGradient = g;
            }
        });
    }

    /// <summary>
    /// Extension method. Provides the capability to tween between the renderer's current alpha to the target alpha and create a coroutine with it.
    /// </summary>
    /// <param name="targetAlpha">Target Alpha</param>
    /// <param name="duration">Duration</param>
    /// <param name="cycles">Times Material will lerp from alpha to target alpha. Two cycles means it'll lerp to target alpha then back to starting alpha</param>
    public static IEnumerator BlinkLine(this LineRenderer renderer, float targetAlpha, float duration, int cycles)
    {
        // This is an iterator, so the starting keys are read when the coroutine first advances,
        // not when BlinkLine is called.
        var g = renderer.colorGradient;

        GradientAlphaKey[] startingAlphaKey = g.alphaKeys;

        GradientAlphaKey[] alphaKeys = g.alphaKeys;

        // The 0, 1, 0 curve takes each key from its starting alpha to targetAlpha and back within
        // one cycle.
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1f);
        curve.AddKey(1, 0);

        // Cycles run one after another. Zero or a negative count yields nothing and leaves the
        // line unchanged.
        for (int i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                for (int j = 0; j < renderer.colorGradient.alphaKeys.Length; j++)
                {
                    alphaKeys[j].alpha = Mathf.Lerp(startingAlphaKey[j].alpha, targetAlpha, v);
                    g.alphaKeys = alphaKeys;
                    renderer.colorGradient = g;
                }
            });
        }
    }
}
