/*
 * Fade and blink helpers for TextMeshProUGUI text, matching the SpriteRenderer versions. Each one
 * drives CoroutineUtility.CurveRoutine with a callback that lerps alpha and writes it back through
 * the text's color. The FadeSprite overloads read the start alpha when they are called, while
 * BlinkSprite, being an iterator, reads it when the coroutine starts.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class TextMeshProUGuiExtensions
{
    /// <summary>
    /// The color is rebuilt with the new alpha and assigned back, since changing a copy would not
    /// affect the text.
    /// </summary>
    public static void SetAlpha(this TextMeshProUGUI textMeshProUGUI, float alpha)
    {
        textMeshProUGUI.color = textMeshProUGUI.color.SetAlpha(alpha);
    }
    
    /// <summary>
    /// The start alpha is fixed at call time, and the fade moves from it to targetAlpha as v goes
    /// from 0 to 1.
    /// </summary>
    public static IEnumerator FadeSprite(this TextMeshProUGUI textMeshProUGUI, float targetAlpha, float duration, AnimationCurve curve)
    {
        var startingAlpha = textMeshProUGUI.Alpha();

        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            textMeshProUGUI.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        });
    }
    
    /// <summary>
    /// endAction is passed on to CurveRoutine, which decides when it is invoked.
    /// </summary>
    public static IEnumerator FadeSprite(this TextMeshProUGUI textMeshProUGUI, float targetAlpha, float duration,
        AnimationCurve curve, System.Action endAction)
    {
        var startingAlpha = textMeshProUGUI.Alpha();

        return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
        {
            textMeshProUGUI.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        }, endAction);
    }

    public static IEnumerator FadeSprite(this TextMeshProUGUI textMeshProUGUI, float targetAlpha, float duration)
    {
        var startingAlpha = textMeshProUGUI.Alpha();
        return CoroutineUtility.CurveRoutine(duration, (t, v) =>
        {
            textMeshProUGUI.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        });
    }
    
    public static IEnumerator FadeSprite(this TextMeshProUGUI textMeshProUGUI, float targetAlpha, float duration, System.Action endAction)
    {
        var startingAlpha = textMeshProUGUI.Alpha();
        return CoroutineUtility.CurveRoutine(duration, (t, v) =>
        {
            textMeshProUGUI.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
        }, endAction);
    }

    /// <summary>
    /// Each cycle uses a curve that rises to 1 at its midpoint and falls back to 0, so the text
    /// reaches targetAlpha halfway and returns to its start alpha; the cycles run back to back.
    /// </summary>
    public static IEnumerator BlinkSprite(this TextMeshProUGUI textMeshProUGUI, float targetAlpha, float duration, int cycles)
    {
        var startingAlpha = textMeshProUGUI.Alpha();
        var curve = new AnimationCurve();
        curve.AddKey(0, 0);
        curve.AddKey(0.5f, 1);
        curve.AddKey(1, 0);

        for (var i = 0; i < cycles; i++)
        {
            yield return CoroutineUtility.CurveRoutine(duration, curve, (t, v) =>
            {
                textMeshProUGUI.SetAlpha(Mathf.Lerp(startingAlpha, targetAlpha, v));
            });
        }
    }

    /// <summary>
    /// Reads the alpha of the text's color, the value every fade and blink starts from.
    /// </summary>
    public static float Alpha(this TextMeshProUGUI textMeshProUGUI) => textMeshProUGUI.color.a;
}
