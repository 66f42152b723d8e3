/*
 * Extension methods that set alpha, swap sprites with scaled sizes, and build fade and blink
 * coroutines for UI Images, plus one colour blink for a MeshRenderer. Each animation method takes
 * or reads a starting value, then hands a per-step callback to CoroutineUtility.CurveRoutine,
 * which passes in a factor v used to lerp from the start toward the target. The returned
 * IEnumerators change nothing until the caller runs them, for example with StartCoroutine. The
 * blink methods yield one CurveRoutine per cycle, so the cycles run back to back.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class UIImageExtensions
{
    public static void SetAlpha(this Image renderer, float alpha)
    {
        // Color is a struct, so the value returned by the color getter is a copy; the new colour
        // must be assigned back for the Image to change.
        renderer.color = renderer.color.SetAlpha(alpha);
    }

    public static void SetSprite(this Image renderer, Sprite sprite, int ratio)
    {
        var rectTransform = renderer.GetComponent<RectTransform>();
        renderer.sprite = sprite;
        // The size comes from the sprite's pixel rect times an integer ratio: a 16x24 sprite with
        // ratio 2 gives a sizeDelta of 32x48.
        rectTransform.sizeDelta = new Vector2(sprite.rect.width * ratio, sprite.rect.height * ratio);
    }

    public static IEnumerator FadeSprite(this Image renderer, float targetAlpha, float duration, AnimationCurve curve)
    {
        // FadeSprite returns instead of yielding, so this line runs when FadeSprite is called, not
        // when the coroutine starts; an alpha change made in between is ignored as the start
        // value.
        float startingAlpha = renderer.Alpha();

        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        });
    }
    public static IEnumerator FadeSprite(this Image renderer, float targetAlpha, float duration, AnimationCurve curve, bool isRealtime)
    {
        float startingAlpha = renderer.Alpha();

        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        }, isRealtime);
    }
    public static IEnumerator FadeSprite(this Image renderer, float targetAlpha, float duration, AnimationCurve curve,Action endAction)
    {
        float startingAlpha = renderer.Alpha();

        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        }, endAction);
    }
    /// <summary>
    /// This overload and the next pass no curve, so CurveRoutine alone decides how v moves over the
    /// duration.
    /// </summary>
    public static IEnumerator FadeSprite(this Image renderer, float targetAlpha, float duration)
    {
        float startingAlpha = renderer.Alpha();
        return CoroutineUtility.CurveRoutine(duration, (t, v) =>
        {
            renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        });
    }
    public static IEnumerator FadeSprite(this Image renderer, float targetAlpha, float duration, Action endAction)
    {
        float startingAlpha = renderer.Alpha();

        return CoroutineUtility.CurveRoutine(duration, (t, v) =>
        {
            renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        }, endAction);
    }
    public static IEnumerator BlinkSprite(this Image renderer, float targetAlpha, float duration, int cycles)
    {
        // Because this method yields, it is an iterator, and the start alpha is read only when the
        // coroutine first advances.
        float startingAlpha = renderer.Alpha();

        // The keys go 0, then 1 at the midpoint, then back to 0. If v follows this curve, each
        // cycle goes from start to target and back: with start 1 and target 0.2, alpha is 0.2
        // halfway through and 1 again at the end.
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);


        // A cycles value of zero or less yields nothing and leaves the alpha untouched.
        for (int i = 0; i < cycles; i++)
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
            Debug.Log(v);
            renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
            });
    }

    public static IEnumerator BlinkSprite(this Image renderer, float startingAlpha, float targetAlpha, float duration, int cycles)
    {
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);

        for (int i = 0; i < cycles; i++)
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
            });
    }
    public static IEnumerator BlinkSprite(this Image renderer, float startingAlpha, float targetAlpha, float duration, int cycles, Action endAction)
    {

        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);

        // endAction goes to every cycle's routine rather than once after the loop, so it may run
        // once per cycle.
        for (int i = 0; i < cycles; i++)
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
            },endAction);
    }
    public static IEnumerator BlinkSprite(this Image renderer, float startingAlpha, float targetAlpha, float duration, int cycles, bool isRealtime)
    {
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);

        for (int i = 0; i < cycles; i++)
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                renderer.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
            }, isRealtime);
    }
    public static IEnumerator BlinkSpriteColor(this MeshRenderer renderer, Color startingColor, Color targetColor, float duration, int cycles, Action endAction)
    {
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);

        for (int i = 0; i < cycles; i++)
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                // Reading material on a Renderer gives this renderer its own material instance, so
                // objects that share the material are not recoloured.
                renderer.material.color = Color.Lerp(startingColor, targetColor, v);
            }, endAction);
    }
    public static IEnumerator BlinkSpriteColor(this Image renderer, Color startingColor, Color targetColor, float duration, int cycles, Action endAction)
    {
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);

        for (int i = 0; i < cycles; i++)
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                // The whole colour is replaced, so the alpha comes from the lerped colours and any
                // earlier alpha is overwritten.
                renderer.color = Color.Lerp(startingColor, targetColor, v);
            }, endAction);
    }
    public static IEnumerator BlinkSpriteColor(this Image renderer, Color startingColor, Color targetColor, float duration, int cycles)
    {
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);

        for (int i = 0; i < cycles; i++)
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                renderer.color = Color.Lerp(startingColor, targetColor, v);
            });
    }

    /// <summary>
    /// The fade and the start-less blink use this as their starting alpha.
    /// </summary>
    public static float Alpha(this Image renderer)
    {
        return renderer.color.a;
    }
}
