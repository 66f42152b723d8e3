/*
 * Tweens a canvas element's anchored position from PositionStart to PositionEnd, or back in
 * reverse, optionally snapping to the starting point first. Each call hands the base class a
 * single tween, after KillRunningTweens, and that tween's completion clears the record and then
 * fires the caller's OnComplete. The coroutine ends one frame after the tween starts, not when it
 * finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

[CreateAssetMenu(fileName = "CanvasTranslateFX", menuName = "Motion FX/CanvasTranslateFX")]
public class CanvasTranslateFX : BaseRectTransformFX
{
    [Header("Tweening")]
    [SerializeField, Tooltip("How long is this motion (in seconds)?")]
    public float Duration = 1f;

    [SerializeField, Tooltip("Animation easing (forward).")]
    public Ease EasingForward = Ease.OutQuad;

    [SerializeField, Tooltip("Animation easing (reverse).")]
    public Ease EasingReverse = Ease.OutQuad;

    /// <summary>
    /// When false, the move starts from the current position, so reversing halfway turns back from
    /// where the element is.
    /// </summary>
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

        Tween(rectTransform,
            OnComplete,
            PositionEnd,
            EasingForward);

        // Completion is reported only by the tween's OnComplete, not by this coroutine ending.
        yield return null;
    }

    public override IEnumerator PlayReverse(RectTransform rectTransform, UnityEvent OnComplete)
    {
        TryReset(rectTransform, PositionEnd);

        Tween(rectTransform,
            OnComplete,
            PositionStart,
            EasingReverse);

        yield return null;
    }

    void Tween(RectTransform rectTransform, UnityEvent OnComplete, Vector3 position, Ease easing)
    {
        KillRunningTweens(rectTransform);

        // Position travels through a Vector3 parameter and is cast back to Vector2, dropping z.
        // ClearRunningTweens runs before the caller's OnComplete.
        SetRunningTweens(rectTransform, DOTween.To(() => rectTransform.anchoredPosition,
            (pos) => rectTransform.anchoredPosition = pos,
            (Vector2)position,
            Duration)
        .SetAs(new TweenParams()
        .SetLoops(1)
        .SetEase(easing))
        .OnComplete(() => { ClearRunningTweens(rectTransform); OnComplete?.Invoke(); }));
    }

    void TryReset(RectTransform rectTransform, Vector3 position)
    {
        if (resetTween)
        {
            rectTransform.anchoredPosition = position;
        }
    }
}
