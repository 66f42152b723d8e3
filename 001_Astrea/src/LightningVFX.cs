/*
 * Plays a lightning strike each time the object is enabled. After a two-frame wait it triggers the
 * builder, blinks its line renderer and restores full alpha, then schedules the line to fade out.
 */
using System.Collections;
using UnityEngine;

public class LightningVFX : MonoBehaviour
{

    [Header("Components")]
    [SerializeField] private LightningBuilder lightningBuilder;

    [Header("Fade Animation")]
    [SerializeField] private float blinkDuration;
    [SerializeField] private float fadeThunderDelay;
    [SerializeField] private float fadeThunderDuration;

    private void OnEnable()
    {
        StartCoroutine(LightningAnimation());
    }

    private IEnumerator LightningAnimation()
    {
        yield return InvokeAlternatives.WaitForFrames(2);
        lightningBuilder.TriggerLightning();
        LineRenderer lineRenderer = lightningBuilder.GetComponent<LineRenderer>();
        // Yielding on the nested coroutine lets the blink finish before alpha is reset.
        yield return StartCoroutine(lineRenderer.BlinkLine(1f, blinkDuration, 1));
        lineRenderer.SetAlphaKeys(1f);
        // The fade is scheduled with fadeThunderDelay through the delay helper.
        InvokeAlternatives.Invoke(this, fadeThunderDelay, () =>
        {   
            StartCoroutine(lineRenderer.FadeLine(0f, fadeThunderDuration));
        });
    }
}
