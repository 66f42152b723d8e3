/*
 * Tweens a transform's world rotation from RotationStart to RotationEnd on Play, or back on
 * PlayReverse, optionally snapping to the starting rotation first. Each call passes
 * KillRunningTweens before handing its single tween to SetRunningTweens. The tween's completion
 * clears that record and then invokes the caller's OnComplete. The coroutine ends one frame after
 * starting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

[CreateAssetMenu(fileName = "RotateFX", menuName = "Motion FX/RotateFX")]
public class RotateFX : BaseTransformFX
{
    [Header("Tweening")]
    [SerializeField, Tooltip("How long is this motion (in seconds)?")]
    public float Duration = 1f;

    [SerializeField, Tooltip("Animation easing (forward).")]
    public Ease EasingForward = Ease.OutQuad;

    [SerializeField, Tooltip("Animation easing (reverse).")]
    public Ease EasingReverse = Ease.OutQuad;

    /// <summary>
    /// When false, the rotation tweens from its current value, so reversing mid-motion does not
    /// jump.
    /// </summary>
    [SerializeField, Tooltip("Resets value to start before transition (instead of tweening midway).")]
    public bool resetTween = true;

    [Header("Rotations")]
    [SerializeField, Tooltip("Target rotation at start.")]
    public Quaternion RotationStart = Quaternion.identity;

    [SerializeField, Tooltip("Target rotation at end.")]
    public Quaternion RotationEnd = Quaternion.identity;

    public override IEnumerator Play(Transform transform, UnityEvent OnComplete)
    {
        TryReset(transform, RotationStart);

        Tween(transform,
            OnComplete,
            RotationEnd,
            EasingForward);
            
        // The tween is still running when this coroutine returns.
        yield return null;
    }

    public override IEnumerator PlayReverse(Transform transform, UnityEvent OnComplete)
    {
        TryReset(transform, RotationEnd);

        Tween(transform,
            OnComplete,
            RotationStart,
            EasingReverse);
            
        yield return null;
    }

    void Tween(Transform transform, UnityEvent OnComplete, Quaternion rotation, Ease easing)
    {
        KillRunningTweens(transform);

        // The target is passed as Euler angles, and the world rotation, not localRotation, is read
        // and written.
        SetRunningTweens(transform, DOTween.To(() => transform.rotation,
            (rot) => transform.rotation = rot,
            rotation.eulerAngles,
            Duration).SetAs(new TweenParams()
        .SetLoops(1)
        .SetEase(easing))
        .OnComplete(() => { ClearRunningTweens(transform); OnComplete?.Invoke(); }));
    }

    void TryReset(Transform transform, Quaternion rotation)
    {
        // This sets the world rotation, matching what the tween writes.
        if (resetTween)
        {
            transform.rotation = rotation;
        }
    }
}
