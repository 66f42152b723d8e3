using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class MaterialExtensions
{
    /// <summary>
    /// Alpha here is the shader float named _Alpha, not the alpha of _Color. SetAlpha and Alpha
    /// must use the same property name.
    /// </summary>
    public static void SetAlpha(this Material material, float alpha)
    {
        material.SetFloat("_Alpha", alpha);
    }

    /// <summary>
    /// Extension method. Performs a linear tween on a material's alpha color value. 
    /// 
    /// targetAlpha : the value the tween is trying to get to. 
    /// startingAlpha : The tween starts at the curve's value and goes up based on duration at the rate of the curve.
    /// Weaknesses : This move can not break if another tween action is tranpiring in the same time, or the tweens will fight and one of the tweens will
    /// get cutoff prematurely
    /// </summary>
    public static IEnumerator FadeSprite(this Material material, float targetAlpha, float duration, AnimationCurve curve)
    {
        // This is not an iterator, so the starting alpha is read when FadeSprite is called. A
        // coroutine started later still begins from that earlier value.
        float startingAlpha = Alpha(material);

        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            SetAlpha(material, Mathf.Lerp(startingAlpha, targetAlpha, v));
        });
    }

    /// <summary>
    /// Same fade as above, with isRealtime passed through to CurveRoutine.
    /// </summary>
    public static IEnumerator FadeSprite(this Material material, float targetAlpha, float duration, AnimationCurve curve, bool isRealtime)
    {
        float startingAlpha = Alpha(material);

        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            SetAlpha(material, Mathf.Lerp(startingAlpha, targetAlpha, v));
        }, isRealtime);
    }

    /// <summary>
    /// endAction is handed to CurveRoutine together with false as its final argument.
    /// </summary>
    public static IEnumerator FadeSprite(this Material material, float targetAlpha, float duration, AnimationCurve curve, System.Action endAction)
    {
        float startingAlpha = Alpha(material);

        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            SetAlpha(material, Mathf.Lerp(startingAlpha, targetAlpha, v));
        }, endAction, false);
    }

    /// <summary>
    /// Extension method. Performs a linear tween on a material's alpha color value. 
    /// 
    /// targetAlpha : the value the tween is trying to get to. 
    /// startingAlpha : The tween starts at the curve's value and goes up based on duration at the rate of the curve.
    /// Weaknesses : This move can not break if another tween action is tranpiring in the same time, or the tweens will fight and one of the tweens will
    /// get cutoff prematurely
    /// </summary>
    public static IEnumerator FadeSprite(this Material material, float targetAlpha, float duration)
    {
        // The starting alpha is read at call time, and the curve-less CurveRoutine is used.
        float startingAlpha = Alpha(material);

        return CoroutineUtility.CurveRoutine(duration, (t, v) =>
        {
            SetAlpha(material, Mathf.Lerp(startingAlpha, targetAlpha, v));
        });
    }

    /// <summary>
    /// Extension method. 
    /// </summary>
    public static IEnumerator FadeSprite(this Material material, float targetAlpha, float duration, System.Action endAction)
    {
        float startingAlpha = Alpha(material);

        return CoroutineUtility.CurveRoutine(duration, (t, v) =>
        {
            SetAlpha(material, Mathf.Lerp(startingAlpha, targetAlpha, v));
        }, endAction);
    }

    /// <summary>
    /// Extension method for invoking a blinking transition with a material.
    /// </summary>
    /// <param name="material"> Target material</param>
    /// <param name="targetAlpha">Target alpha value</param>
    /// <param name="duration">Duration of one cycle. E.g cycles is 2, then it takes duration * cycle to finish</param>
    /// <param name="cycles">Number of times to lerp from alpha to target alpha and back.</param>
    public static IEnumerator BlinkMaterial(this Material material, float targetAlpha, float duration, int cycles)
    {
        // This is an iterator, so startingAlpha is read when the coroutine first advances. With
        // start 1 and target 0, each cycle goes 1, 0, 1.
        float startingAlpha = Alpha(material);

        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1f);
        curve.AddKey(1, 0);

        // Cycles run back to back. Zero or a negative count yields nothing.
        for (int i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                SetAlpha(material, Mathf.Lerp(startingAlpha, targetAlpha, v));
            });

        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the delay stretches or stalls with Time.timeScale. The
    /// explicit startingAlpha is used instead of the material's current value.
    /// </summary>
    public static IEnumerator BlinkMaterialWithDelayToStartEffect(this Material material, float startingAlpha, float targetAlpha, float duration, int cycles, float delay = 0.2f)
    {
        yield return new WaitForSeconds(delay);

        // Four floats followed by an int select the explicit-start overload, not the one that
        // reads Alpha().
        yield return BlinkMaterial(material, startingAlpha, targetAlpha, duration, cycles);
    }

    /// <summary>
    /// Extension method
    /// </summary>
    public static IEnumerator BlinkMaterial(this Material material, float startingAlpha, float targetAlpha, float duration, int cycles)
    {
        // This is the same 0, 1, 0 blink, but it starts from the given alpha rather than the
        // material's current one.
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1f);
        curve.AddKey(1, 0);

        for (int i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                SetAlpha(material, Mathf.Lerp(startingAlpha, targetAlpha, v));
            });
        }
    }

    /// <summary>
    /// Extension method
    /// </summary>
    public static IEnumerator BlinkMaterial(this Material material, float startingAlpha, float targetAlpha, float duration, int cycles, System.Action endAction)
    {
        // The same blink shape is used, and endAction is passed to every cycle's routine, not only
        // the last one.
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1f);
        curve.AddKey(1, 0);

        for (int i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                SetAlpha(material, Mathf.Lerp(startingAlpha, targetAlpha, v));
            }, endAction, false);
        }
    }

    /// <summary>
    /// The same blink shape is used, with isRealtime passed to every cycle's routine.
    /// </summary>
    public static IEnumerator BlinkMaterial(this Material material, float startingAlpha, float targetAlpha, float duration, int cycles, bool isRealtime)
    {
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1f);
        curve.AddKey(1, 0);

        for (int i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                SetAlpha(material, Mathf.Lerp(startingAlpha, targetAlpha, v));
            }, isRealtime);
        }
    }

    /// <summary>
    /// Extension method for invoking a blinking transition with a material.
    /// </summary>
    public static IEnumerator BlinkMaterial(this Material material, float targetAlpha, float duration, int cycles, AnimationCurve curve)
    {
        // This is an iterator, so the start is read when the coroutine first advances. The blink
        // shape comes entirely from the given curve.
        float startingAlpha = Alpha(material);

        yield return BlinkMaterial(material, startingAlpha, targetAlpha, duration, cycles, curve);
    }

    /// <summary>
    /// Extension method for blinking material from a starting alpha value to a target alpha value and back and forth.
    /// </summary>
    /// <param name="material">Target Material</param>
    /// <param name="startingAlpha">Initial Alpha Value</param>
    /// <param name="targetAlpha">Target Alpha Value</param>
    /// <param name="duration">Duration of one blink cycle</param>
    /// <param name="cycles">Number of blinks</param>
    /// <param name="curve">Animation curve used by the blink</param>
    public static IEnumerator BlinkMaterial(this Material material, float startingAlpha, float targetAlpha, float duration, int cycles, AnimationCurve curve)
    {
        // No 0, 1, 0 curve is built here. Alpha returns to startingAlpha only if the given curve
        // ends back at 0.
        for (int i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                SetAlpha(material, Mathf.Lerp(startingAlpha, targetAlpha, v));
            });
        }
    }

    /// <summary>
    /// The whole _Color is lerped, alpha channel included, and Color.Lerp clamps v to 0..1.
    /// endAction goes to every cycle's routine.
    /// </summary>
    public static IEnumerator BlinkMaterialColor(this Material material, Color startingColor, Color targetColor, float duration, int cycles, System.Action endAction)
    {
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1f);
        curve.AddKey(1, 0);

        for (int i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                SetMaterialColor(material, Color.Lerp(startingColor, targetColor, v));
            }, endAction, false);
        }
    }
    /// <summary>
    /// This is the same colour blink without an end action. The colour finishes each cycle back at
    /// startingColor.
    /// </summary>
    public static IEnumerator BlinkMaterialColor(this Material material, Color startingColor, Color targetColor, float duration, int cycles)
    {
        AnimationCurve curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1f);
        curve.AddKey(1, 0);

        for (int i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                SetMaterialColor(material, Color.Lerp(startingColor, targetColor, v));
            });
        }
    }

    /// <summary>
    /// The starting value is supplied, so the property is never read.
    /// </summary>
    public static IEnumerator TweenFloatProperty(this Material material, string property, float startingValue, float targetValue, float duration, AnimationCurve curve)
    {
        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            material.SetFloat(property, Mathf.Lerp(startingValue, targetValue, v));
        });
    }
    public static IEnumerator TweenFloatProperty(this Material material, string property, float targetValue, float duration, AnimationCurve curve)
    {
        // This is read once at call time, because this method is not an iterator.
        float startingValue = material.GetFloat(property);

        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            material.SetFloat(property, Mathf.Lerp(startingValue, targetValue, v));
        });
    }

    public static IEnumerator TweenFloatProperty(this Material material, string property, float targetValue, float duration)
    {
        return material.TweenFloatProperty(property, targetValue, duration, CoroutineUtility.LinearCurve());
    }

    public static void SetMaterialColor(this Material material, Color color)
    {
        // _Color is separate from _Alpha. Colour blinks leave the _Alpha float untouched, and
        // alpha fades leave _Color untouched.
        material.SetColor("_Color", color);
    }

    public static Color GetMaterialColor(this Material material)
    {
        return material.GetColor("_Color");
    }

    public static float Alpha(this Material material)
    {
        return material.GetFloat("_Alpha");
    }
}
