/*
 * Animates shader properties on a Renderer through a MaterialPropertyBlock: alpha fades, repeated
 * blinks of alpha or color, and tweens of any named float. Every animation builds or receives an
 * AnimationCurve and hands a per-step callback to CoroutineUtility.CurveRoutine. That callback
 * takes the value v as its lerp fraction, writes the property into the block and reapplies the
 * block with SetPropertyBlock. The caller owns the block and must pass the one holding the current
 * values, because start alphas are read back from it and every write reapplies all it contains.
 * The returned enumerators do nothing until they are run, for example by StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public static class RendererExtensions
{
    #region Renderer

    /// <summary>
    /// Writes the shader property _Alpha, so this only shows on materials whose shader reads
    /// _Alpha; any other values already stored in the block are applied again along with it.
    /// </summary>
    public static void SetAlpha(this Renderer r, float alpha, MaterialPropertyBlock mpb)
    {
        mpb.SetFloat("_Alpha", alpha);
        r.SetPropertyBlock(mpb);
    }

    /// <summary>
    /// This is not an iterator, so the start alpha is read from the block when this method is
    /// called, not when the coroutine begins; the fade starts from that value even if the block
    /// changes before the coroutine runs.
    /// </summary>
    public static IEnumerator FadeSprite(this Renderer r, MaterialPropertyBlock mpb, float targetAlpha,
        float duration, AnimationCurve curve)
    {
        var startingAlpha = mpb.Alpha();

        return CoroutineUtility.CurveRoutine(duration, curve,
            (t, v) => { r.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v), mpb); });
    }

    /// <summary>
    /// Same fade, with isRealtime passed unchanged to CurveRoutine.
    /// </summary>
    public static IEnumerator FadeSprite(this Renderer r, MaterialPropertyBlock mpb, float targetAlpha,
        float duration, AnimationCurve curve, bool isRealtime)
    {
        var startingAlpha = mpb.Alpha();

        return CoroutineUtility.CurveRoutine(duration, curve,
            (t, v) => { r.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v), mpb); }, isRealtime);
    }

    /// <summary>
    /// endAction is handed to CurveRoutine, which decides when to call it.
    /// </summary>
    public static IEnumerator FadeSprite(this Renderer r, MaterialPropertyBlock mpb, float targetAlpha,
        float duration, AnimationCurve curve, System.Action endAction)
    {
        var startingAlpha = mpb.Alpha();

        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            r.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v), mpb);
        }, endAction);
    }

    /// <summary>
    /// Without a curve argument, CurveRoutine's own overload decides how v progresses over the
    /// duration.
    /// </summary>
    public static IEnumerator FadeSprite(this Renderer r, MaterialPropertyBlock mpb, float targetAlpha, float duration)
    {
        var startingAlpha = mpb.Alpha();
        return CoroutineUtility.CurveRoutine(duration, (t, v) =>
        {
            r.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v), mpb);
        });
    }
    
    public static IEnumerator FadeSprite(this Renderer r, MaterialPropertyBlock mpb, float targetAlpha, float duration, System.Action endAction)
    {
        var startingAlpha = mpb.Alpha();
        return CoroutineUtility.CurveRoutine(duration, (t, v) =>
        {
            r.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v), mpb);
        }, endAction);
    }

    /// <summary>
    /// This is an iterator, unlike FadeSprite, so the start alpha is read from the block only when
    /// the coroutine first steps. The built curve runs from 0 to 1 at the midpoint and back to 0,
    /// so each cycle moves alpha from the start to targetAlpha and back. For example, start 1 and
    /// target 0.2 gives 0.2 halfway and 1 again at the end.
    /// </summary>
    public static IEnumerator BlinkRenderer(this Renderer r, MaterialPropertyBlock mpb, float targetAlpha,
        float duration, int cycles)
    {
        var startingAlpha = mpb.Alpha();
        var curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);

        // Yielding the inner routine runs the cycles one after another, so the whole blink takes
        // about cycles times duration; a cycles value of zero or less leaves the renderer
        // untouched.
        for (var i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                r.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v), mpb);
            });
        }
    }
    
    /// <summary>
    /// WaitForSeconds uses scaled time, so the delay stretches or pauses with Time.timeScale. The
    /// overload with an explicit starting alpha then runs, ignoring the alpha the block holds.
    /// </summary>
    public static IEnumerator BlinkRendererWithDelayToStartEffect(this Renderer r, MaterialPropertyBlock mpb, float startingAlpha, float targetAlpha,
        float duration, int cycles, float delay = 0.2f)
    {
        yield return new WaitForSeconds(delay);
        yield return r.BlinkRenderer(mpb, startingAlpha, targetAlpha, duration, cycles);
    }
    
    /// <summary>
    /// Takes the starting alpha as an argument, so the block's stored _Alpha is not consulted; it
    /// uses the same rise-and-fall curve as above.
    /// </summary>
    public static IEnumerator BlinkRenderer(this Renderer r, MaterialPropertyBlock mpb, float startingAlpha, float targetAlpha,
        float duration, int cycles)
    {
        var curve = new AnimationCurve();
            curve.AddKey(0, 0);
            curve.AddKey(0.5f, 1);
            curve.AddKey(1, 0);

        for (var i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                r.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v), mpb);
            });
        }
    }
    
    /// <summary>
    /// endAction goes to every cycle's CurveRoutine, not just the last one, so with 3 cycles it is
    /// handed over three times.
    /// </summary>
    public static IEnumerator BlinkRenderer(this Renderer r, MaterialPropertyBlock mpb, float startingAlpha, float targetAlpha,
        float duration, int cycles, System.Action endAction)
    {
        var curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);

        for (var i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                r.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v), mpb);
            }, endAction);
        }
    }
    
    /// <summary>
    /// isRealtime is forwarded to each cycle's CurveRoutine.
    /// </summary>
    public static IEnumerator BlinkRenderer(this Renderer r, MaterialPropertyBlock mpb, float startingAlpha, float targetAlpha,
        float duration, int cycles, bool isRealtime)
    {
        var curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);

        for (var i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                r.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v), mpb);
            }, isRealtime);
        }
    }
    
    /// <summary>
    /// The caller's curve replaces the built one; for alpha to return to its start at the end of
    /// each cycle, the curve must end at 0.
    /// </summary>
    public static IEnumerator BlinkRenderer(this Renderer r, MaterialPropertyBlock mpb, float targetAlpha,
        float duration, int cycles, AnimationCurve curve)
    {
        var startingAlpha = mpb.Alpha();

        for (var i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                r.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v), mpb);
            });
        }
    }

    /// <summary>
    /// Lerps the whole _Color, alpha included, with the same rise-and-fall curve, so the color is
    /// back at startingColor when each cycle ends; endAction is given to every cycle.
    /// </summary>
    public static IEnumerator BlinkRendererColor(this Renderer r, MaterialPropertyBlock mpb, Color startingColor,
        Color targetColor, float duration, int cycles, System.Action endAction)
    {
        var curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);

        for (var i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                r.SetRendererColor(mpb, Color.Lerp(startingColor, targetColor, v));
            }, endAction);
        }
    }
    
    public static IEnumerator BlinkRendererColor(this Renderer r, MaterialPropertyBlock mpb, Color startingColor,
        Color targetColor, float duration, int cycles)
    {
        var curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);

        for (var i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                r.SetRendererColor(mpb, Color.Lerp(startingColor, targetColor, v));
            });
        }
    }
    
    /// <summary>
    /// Uses the caller's curve; nothing happens when cycles is zero or less.
    /// </summary>
    public static IEnumerator BlinkRendererColor(this Renderer r, MaterialPropertyBlock mpb, Color startingColor,
        Color targetColor, float duration, int cycles, AnimationCurve curve)
    {
        for (var i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                r.SetRendererColor(mpb, Color.Lerp(startingColor, targetColor, v));
            });
        }
    }
    
    /// <summary>
    /// A single pass with a curve going from 0 at the start to 1 at the end, so the renderer
    /// finishes on targetColor.
    /// </summary>
    public static IEnumerator FadeRendererColor(this Renderer r, MaterialPropertyBlock mpb, Color startingColor,
        Color targetColor, float duration, System.Action endAction)
    {
        var curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(1, 1);
        
        yield return CoroutineUtility.CurveRoutine(duration, curve, (t,v) =>
        {
            r.SetRendererColor(mpb, Color.Lerp(startingColor, targetColor, v));
        }, endAction);
    }

    /// <summary>
    /// Builds the 0-to-1 curve and returns the other overload's enumerator directly, so nothing
    /// runs until the caller enumerates it.
    /// </summary>
    public static IEnumerator TweenFadeRendererFloat(this Renderer r, MaterialPropertyBlock mpb, string propertyName, float startingValue, float targetValue, float duration)
    {
        var curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(1, 1);

        return TweenFadeRendererFloat(r, mpb, propertyName, startingValue, targetValue, duration, curve);
    }
    
    /// <summary>
    /// propertyName must match a float property of the shader. Each step writes
    /// Mathf.Lerp(startingValue, targetValue, v); for example, v of 0.25 between 0 and 8 gives 2.
    /// </summary>
    public static IEnumerator TweenFadeRendererFloat(this Renderer r, MaterialPropertyBlock mpb, string propertyName, float startingValue, float targetValue, float duration, AnimationCurve curve)
    {
        yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            r.SetRendererFloat(mpb, propertyName, Mathf.Lerp(startingValue, targetValue, v));
        });
    }

    public static void SetRendererColor(this Renderer r, MaterialPropertyBlock mpb, Color color)
    {
        mpb.SetColor("_Color", color);
        r.SetPropertyBlock(mpb);
    }

    public static void SetRendererFloat(this Renderer r, MaterialPropertyBlock mpb, string propertyName, float value)
    {
        mpb.SetFloat(propertyName, value);
        r.SetPropertyBlock(mpb);
    }
    
    public static void SetRendererInt(this Renderer r, MaterialPropertyBlock mpb, string propertyName, int value)
    {
        mpb.SetInt(propertyName, value);
        r.SetPropertyBlock(mpb);
    }

    #endregion

    #region Material Property Block

    /// <summary>
    /// Reads _Alpha from the block, not from the material, so the result reflects only what has
    /// been written into this block.
    /// </summary>
    public static float Alpha(this MaterialPropertyBlock mpb) => mpb.GetFloat("_Alpha");

    #endregion
}
