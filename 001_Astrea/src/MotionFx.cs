using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base for effect assets played as coroutines on a target; by default the effect yields one frame.
/// </summary>
public abstract class AbstractMotionFX<T> : ScriptableObject
{
    public virtual IEnumerator Play(T target, UnityEvent OnComplete = null) { yield return null; }
}
public abstract class AbstractReversibleMotionFX<T> : AbstractMotionFX<T>
{
    /// <summary>
    /// The tweens that the last play of this effect still runs on each target.
    /// </summary>
    private readonly Dictionary<T, Tween[]> runningTweens = new Dictionary<T, Tween[]>();

    public override IEnumerator Play(T target, UnityEvent OnComplete = null) { base.Play(target, OnComplete); yield return null; }
    public virtual IEnumerator PlayReverse(T target, UnityEvent OnComplete = null) { yield return null; }

    /// <summary>
    /// Kills the tweens an earlier play still runs on target, so a play and a reverse play
    /// never drive it at once.
    /// </summary>
    protected void KillRunningTweens(T target)
    {
        if (runningTweens.TryGetValue(target, out var tweens))
            foreach (var tween in tweens)
                if (tween.IsActive())
                    tween.Kill();
        runningTweens.Remove(target);
    }

    protected void SetRunningTweens(T target, params Tween[] tweens) => runningTweens[target] = tweens;

    protected void ClearRunningTweens(T target) => runningTweens.Remove(target);
}
