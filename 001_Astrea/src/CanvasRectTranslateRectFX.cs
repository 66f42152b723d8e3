/*
 * Tweens a RectTransform's anchoredPosition with DOTween, from PositionStart to PositionEnd when
 * played forward and back again in reverse. Each direction can first snap the rect to where that
 * leg starts, then starts the tween and yields once. The caller's OnComplete runs from the tween's
 * completion callback, not when the coroutine ends. The running tween is registered per rect
 * through KillRunningTweens, SetRunningTweens and ClearRunningTweens.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Both normal and reverse are tweened animations to and from a rect position.
/// </summary>
[CreateAssetMenu(fileName = "CanvasRectTranslateRectFX", menuName = "Motion FX/CanvasRectTranslateRectFX")]
public class CanvasRectTranslateRectFX : BaseRectTransformFX
{
    [Header("Tweening")]
    [SerializeField, Tooltip("How long is this motion (in seconds)?")]
    public float Duration = 1f;
    [SerializeField, Tooltip("Animation easing (forward).")]
    public Ease EasingForward = Ease.OutQuad;
    [SerializeField, Tooltip("Animation easing (reverse).")]
    public Ease EasingReverse = Ease.OutQuad;
    [SerializeField, Tooltip("Resets value to start before transition (instead of tweening midway).")]
    public bool resetTween = true;

    [Header("Positions")]
    [SerializeField, Tooltip("Target anchoredPosition at start.")]
    public Vector2 PositionStart = Vector2.zero;
    [SerializeField, Tooltip("Target anchoredPosition at end.")]
    public Vector2 PositionEnd = Vector2.zero;

    public override IEnumerator Play(RectTransform rectTransform, UnityEvent OnComplete)
    {
        TryReset(rectTransform, PositionStart);
        Tween(rectTransform, OnComplete, PositionEnd, EasingForward);
        // The coroutine finishes after one frame while the tween keeps running, so callers must
        // wait on OnComplete for the real end.
        yield return null;
    }

    public override IEnumerator PlayReverse(RectTransform rectTransform, UnityEvent OnComplete)
    {
        TryReset(rectTransform, PositionEnd);
        Tween(rectTransform, OnComplete, PositionStart, EasingReverse);
        yield return null;
    }

    /// <summary>
    /// The target arrives as a Vector3 and is cast to Vector2, so its z is dropped.
    /// </summary>
    void Tween(RectTransform rectTransform, UnityEvent OnComplete, Vector3 position, Ease easing)
    {
        // A tween still running on this rect is killed first, so only one tween drives it.
        KillRunningTweens(rectTransform);

        SetRunningTweens(rectTransform, DOTween.To(
                () => rectTransform.anchoredPosition,
                (Vector2 pos) => rectTransform.anchoredPosition = pos,
                (Vector2)position,
                Duration)
            .SetAs(new TweenParams()
                .SetLoops(1)
                .SetEase(easing))
            .OnComplete(() =>
            {
                // Clearing comes before the callback, so an OnComplete handler that starts another
                // leg keeps its newly registered tween.
                ClearRunningTweens(rectTransform);
                OnComplete?.Invoke();
            }));
    }

    void TryReset(RectTransform rectTransform, Vector3 position)
    {
        // With resetTween false, the tween starts wherever the rect currently is, for example
        // midway through an interrupted leg, yet still lasts the full Duration.
        if (resetTween)
        {
            rectTransform.anchoredPosition = position;
        }
    }
}
