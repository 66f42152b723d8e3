/*
 * Fades an Image's alpha from OpacityStart to OpacityEnd on Play, or back on PlayReverse,
 * optionally setting the starting alpha first. The tween reads alpha from image.color and writes
 * it through SetAlpha. This tween is neither killed beforehand nor recorded through the base
 * class's running-tween helpers, and completion reaches the caller only through the tween's
 * OnComplete.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

[CreateAssetMenu(fileName = "FadeImageFX", menuName = "Motion FX/FadeImageFX")]
public class FadeImageFX : BaseImageFX
{
    [Header("Tweening")]
    [SerializeField, Tooltip("How long is this motion (in seconds)?")]
    public float Duration = 1f;

    [SerializeField, Tooltip("Animation easing (forward).")]
    public Ease EasingForward = Ease.OutQuad;

    [SerializeField, Tooltip("Animation easing (reverse).")]
    public Ease EasingReverse = Ease.OutQuad;

    /// <summary>
    /// When false, the fade starts from the image's current alpha.
    /// </summary>
    [SerializeField, Tooltip("Resets value to start before transition (instead of tweening midway).")]
    public bool resetTween = true;

    [Header("Opacity")]
    [SerializeField, Tooltip("Target opacity at start.")]
    public float OpacityStart = 1f;

    [SerializeField, Tooltip("Target opacity at end.")]
    public float OpacityEnd = 0f;

    public override IEnumerator Play(Image image, UnityEvent OnComplete)
    {
        TryReset(image, OpacityStart);

        Tween(image,
            OnComplete,
            OpacityEnd,
            EasingForward);

        // The coroutine ends one frame after the fade starts.
        yield return null;
    }

    public override IEnumerator PlayReverse(Image image, UnityEvent OnComplete)
    {
        TryReset(image, OpacityEnd);

        Tween(image,
            OnComplete,
            OpacityStart,
            EasingReverse);

        yield return null;
    }

    void Tween(Image image, UnityEvent OnComplete, float opacity, Ease easing)
    {
        // With the defaults, Play fades from alpha 1 to 0 over one second with OutQuad easing.
        DOTween.To(() => image.color.a,
            (value) => image.SetAlpha(value),
            opacity,
            Duration)
        .SetAs(new TweenParams()
        .SetLoops(1)
        .SetEase(easing))
        .OnComplete(() => OnComplete?.Invoke());
    }

    void TryReset(Image image, float opacity)
    {
        if (resetTween)
        {
            image.SetAlpha(opacity);
        }
    }
}
