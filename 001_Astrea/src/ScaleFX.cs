/*
 * Tweens a transform's local scale from ScaleStart to ScaleEnd on Play, or back on PlayReverse,
 * with a separate duration, easing and reset switch for each direction. The reset choice is made
 * in Play and PlayReverse, and the helper only assigns the scale. Each tween goes through
 * KillRunningTweens first, then SetRunningTweens, and its completion clears the record before
 * invoking OnComplete.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

[CreateAssetMenu(fileName = "ScaleFX", menuName = "Motion FX/ScaleFX")]
public class ScaleFX : BaseTransformFX
{
    [Header("Tweening - Play Forward")]
    [SerializeField, Tooltip("How long is this motion (in seconds)?")]
    public float DurationForward = 1f;

    [SerializeField, Tooltip("Animation easing.")]
    public Ease EasingForward = Ease.OutQuad;

    /// <summary>
    /// Only the forward direction reads this; reverse has its own switch below.
    /// </summary>
    [SerializeField, Tooltip("Resets value to 'ScaleStart' before playing (instead of tweening midway).")]
    public bool resetTweenForward = true;

    [Header("Tweening - Play Reverse")]
    [SerializeField, Tooltip("How long is this motion (in seconds)?")]
    public float DurationReverse = 1f;

    [SerializeField, Tooltip("Animation easing.")]
    public Ease EasingReverse = Ease.OutQuad;

    [SerializeField, Tooltip("Resets value to 'ScaleEnd' before playing (instead of tweening midway).")]
    public bool resetTweenReverse = true;

    [Header("Scales")]
    [SerializeField, Tooltip("Target scale at start")]
    public Vector3 ScaleStart = Vector3.zero;

    [SerializeField, Tooltip("Target scale at end")]
    public Vector3 ScaleEnd = Vector3.one;

    public override IEnumerator Play(Transform transform, UnityEvent OnComplete)
    {
        // With the switch on, Play always grows from ScaleStart. With it off, it continues from
        // the current scale over the full DurationForward.
        if (resetTweenForward)
            Reset(transform, ScaleStart);

        Tween(transform,
            OnComplete,
            ScaleEnd,
            EasingForward,
            DurationForward);

        yield return null;
    }

    public override IEnumerator PlayReverse(Transform transform, UnityEvent OnComplete)
    {
        if (resetTweenReverse)
            Reset(transform, ScaleEnd);

        Tween(transform,
            OnComplete,
            ScaleStart,
            EasingReverse,
            DurationReverse);

        yield return null;
    }

    void Tween(Transform transform, UnityEvent OnComplete, Vector3 scale, Ease easing, float duration)
    {
        KillRunningTweens(transform);

        // The duration comes from the caller, so forward and reverse can differ, for example 0.3
        // seconds in and 1 second out.
        SetRunningTweens(transform, DOTween.To(() => transform.localScale,
            (s) => transform.localScale = s,
            scale,
            duration).SetAs(new TweenParams()
        .SetLoops(1)
        .SetEase(easing))
        .OnComplete(() => { ClearRunningTweens(transform); OnComplete?.Invoke(); }));
    }

    /// <summary>
    /// Assigns the scale unconditionally, because the callers have already checked the reset
    /// switch.
    /// </summary>
    void Reset(Transform transform, Vector3 scale)
    {
        transform.localScale = scale;
    }
}
