using System.Collections;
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
    public override IEnumerator Play(T target, UnityEvent OnComplete = null) { base.Play(target, OnComplete); yield return null; }
    public virtual IEnumerator PlayReverse(T target, UnityEvent OnComplete = null) { yield return null; }
}
