/*
 * Spins a transform about its Y axis from AngleStart to AngleEnd, or back, after an optional
 * delay. A helper coroutine sets the starting angle, waits for the combined delay and then tweens
 * a 0..1 progress value, writing the rotation on every update. Play yields that helper, so the
 * caller's coroutine waits through the delay but not through the spin.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

[CreateAssetMenuAttribute(fileName = "FlipHorizontalFX", menuName = "Motion FX/FlipHorizontalFX")]
public class FlipHorizontalFX : BaseTransformFX
{
    [Header("Tweening")]
    [SerializeField, Tooltip("How long is this motion (in seconds)?")]
    public float Duration = 1f;

    [SerializeField, Tooltip("Animation easing (forward).")]
    public Ease EasingForward = Ease.OutQuad;

    [SerializeField, Tooltip("Animation easing (reverse).")]
    public Ease EasingReverse = Ease.OutQuad;

    [SerializeField, Tooltip("Base Delay - How long to wait before start playing (in seconds)?")]
    public float Delay = 0f;

    [SerializeField, Tooltip("Extra Delay - Additional delay (for editor conveniency)")]
    public float ExtraDelay = 0f;

    [Header("Rotations")]
    [SerializeField, Tooltip("Target angle at start.")]
    public float AngleStart = 0f;

    [SerializeField, Tooltip("Target angle at end.")]
    public float AngleEnd = 360f;

    /// <summary>
    /// Delay and ExtraDelay are simply added, so 0.5 and 0.25 wait 0.75 seconds.
    /// </summary>
    float TotalDelay => Delay + ExtraDelay;

    public override IEnumerator Play(Transform transform, UnityEvent OnComplete)
    {
        // Yielding the nested coroutine means Play does not continue until the delay has passed
        // and the tween has started.
        yield return Tween(transform, OnComplete, AngleStart, AngleEnd, EasingForward);

        yield return null;
    }

    public override IEnumerator PlayReverse(Transform transform, UnityEvent OnComplete)
    {
        yield return Tween(transform, OnComplete, AngleEnd, AngleStart, EasingReverse);

        yield return null;
    }

    IEnumerator Tween(Transform transform, UnityEvent OnComplete, float angleStart, float angleEnd, Ease easing)
    {
        KillRunningTweens(transform);

        float t = 0;

        // The start angle is applied before the delay, so the object shows it while waiting. Any X
        // and Z rotation is replaced by 0.
        transform.rotation = Quaternion.Euler(0, angleStart, t);

        // Zero or negative totals skip the wait entirely.
        if (TotalDelay > 0)
            yield return new WaitForSeconds(TotalDelay);

        // Tweening a plain 0..1 value and lerping the angle lets a full 0 to 360 turn play out,
        // which tweening the rotation directly would not, since both angles are the same
        // orientation. Mathf.Lerp clamps t, so easings that overshoot stop at the end angle. With
        // the defaults, t 0.5 gives 180°.
        SetRunningTweens(transform, DOTween.To(() => t,
            (value) => t = value,
            1f,
            Duration)
        .SetAs(new TweenParams()
        .SetLoops(1)
        .SetEase(easing))
        .OnUpdate(() => transform.rotation = Quaternion.Euler(0, Mathf.Lerp(angleStart, angleEnd, t), 0))
        .OnComplete(() => { ClearRunningTweens(transform); OnComplete?.Invoke(); }));
    }
}
