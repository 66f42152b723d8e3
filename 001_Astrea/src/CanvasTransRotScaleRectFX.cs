/*
 * Tweens a canvas element's anchored position, rotation and local scale together between a start
 * and an end pose, with PlayReverse going from end back to start. Each call can snap to its
 * starting pose first. It then replaces any motion the base class has recorded for the element
 * with three tweens of equal duration, and only the scale tween reports completion. The coroutine
 * ends after one frame, so callers learn that the motion has finished only through OnComplete.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

[CreateAssetMenu(fileName = "CanvasTransRotScaleRectFX", menuName = "Motion FX/CanvasTransRotScaleRectFX")]
public class CanvasTransRotScaleRectFX : BaseRectTransformFX
{
    [Header("Tweening")]
    [SerializeField, Tooltip("How long is this motion (in seconds)?")]
    public float Duration = 1f;

    [SerializeField, Tooltip("Animation easing (forward).")]
    public Ease EasingForward = Ease.OutQuad;

    [SerializeField, Tooltip("Animation easing (reverse).")]
    public Ease EasingReverse = Ease.OutQuad;

    /// <summary>
    /// When false, a call tweens from wherever the element currently is, so reversing mid-motion
    /// continues smoothly instead of jumping.
    /// </summary>
    [SerializeField, Tooltip("Resets value to start before transition (instead of tweening midway).")]
    public bool resetTween = true;

    [Header("Positions")]
    [SerializeField, Tooltip("Target anchoredPosition at start.")]
    public Vector2 PositionStart = Vector2.zero;
    
    [SerializeField, Tooltip("Target anchoredPosition at end.")]
    public Vector2 PositionEnd = Vector2.zero;

    [Header("Rotations")]
    [SerializeField, Tooltip("Target rotation at start.")]
    public Quaternion RotationStart = Quaternion.identity;

    [SerializeField, Tooltip("Target rotation at start.")]
    public Quaternion RotationEnd = Quaternion.identity;

    [Header("Scales")]
    [SerializeField, Tooltip("Target scale at start.")]
    public Vector3 ScaleStart = Vector3.zero;
    
    [SerializeField, Tooltip("Target scale at start.")]
    public Vector3 ScaleEnd = Vector3.one;

    public override IEnumerator Play(RectTransform rectTransform, UnityEvent OnComplete)
    {
        // Snaps to the start pose before tweening toward the end pose; PositionStart widens to a
        // Vector3 with z 0 here.
        TryReset(rectTransform, PositionStart, RotationStart, ScaleStart);

        Tween(rectTransform,
            OnComplete,
            PositionEnd,
            RotationEnd,
            ScaleEnd,
            EasingForward);

        // Returns after one frame while the tweens keep running.
        yield return null;
    }

    public override IEnumerator PlayReverse(RectTransform rectTransform, UnityEvent OnComplete)
    {
        TryReset(rectTransform, PositionEnd, RotationEnd, ScaleEnd);

        Tween(rectTransform,
            OnComplete,
            PositionStart,
            RotationStart,
            ScaleStart,
            EasingReverse);

        yield return null;
    }

    void Tween(RectTransform rectTransform, UnityEvent OnComplete, Vector3 position, Quaternion rotation, Vector3 scale, Ease easing)
    {
        // Runs before the new tweens are created, so the base class handles any earlier motion on
        // this element before SetRunningTweens records the replacements.
        KillRunningTweens(rectTransform);

        // The cast drops z, so only x and y of the target reach anchoredPosition.
        var move = DOTween.To(() => rectTransform.anchoredPosition,
            (pos) => rectTransform.anchoredPosition = pos,
            (Vector2)position,
            Duration)
        .SetAs(new TweenParams()
        .SetLoops(1)
        .SetEase(easing));

        // The rotation is tweened toward the Euler angles of the target quaternion, and the world
        // rotation is set rather than localRotation.
        var turn = DOTween.To(() => rectTransform.rotation,
            (rot) => rectTransform.rotation = rot,
            rotation.eulerAngles,
            Duration).SetAs(new TweenParams()
        .SetLoops(1)
        .SetEase(easing));

        // All three tweens use the same Duration and start in the same call, so finishing this one
        // means the position and rotation tweens have finished too. That is why only this tween
        // carries the completion callback, which clears the recorded tweens before invoking the
        // caller's OnComplete once.
        var grow = DOTween.To(() => rectTransform.localScale,
            (s) => rectTransform.localScale = s,
            scale, Duration)
        .SetAs(new TweenParams()
        .SetLoops(1)
        .SetEase(easing))
        .OnComplete(() => { ClearRunningTweens(rectTransform); OnComplete?.Invoke(); });

        SetRunningTweens(rectTransform, move, turn, grow);
    }

    void TryReset(RectTransform rectTransform, Vector3 position, Quaternion rotation, Vector3 scale)
    {
        if (resetTween)
        {
            rectTransform.anchoredPosition = position;
            // This sets the world rotation, matching what the rotation tween writes.
            rectTransform.rotation = rotation;
            rectTransform.localScale = scale;
        }
    }
}
