using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base class for components to act as an operator for effects. 
/// This class stores a list of components of type T (targets) 
/// which can have a supplied motion effect of type 
/// TVFX applied to them.  
/// </summary>
/// <typeparam name="T">Type of target component.</typeparam>
/// <typeparam name="TVFX">Type of FX to apply to targets.</typeparam> 
public class BaseFXPlayer<T, TVFX> : MonoBehaviour, IPlayableComponent
    where TVFX : AbstractReversibleMotionFX<T>
{
    [SerializeField]
    private bool showWarnings = true;

    #region Inspector
    [HorizontalLine(2, EColor.Gray)]
    [SerializeField, Header("Target List"),
        Tooltip("Components to apply effect.")]
    protected List<T> targets = new List<T>();

    [HorizontalLine(2, EColor.Gray)]
    [Header("FX Details")]
    [Tooltip("The effect to play (applies to self AND all children).")]
    [Expandable]
    public TVFX motionEffect; 

    [Tooltip("Delay between playing effect for each target - Play Forward.")]
    [MinValue(0)] 
    public float DelayBeforePlayingForward; 
    [Tooltip("Delay between playing effect for each target - Play Forward.")]
    [MinValue(0)] 
    public float DelayBetweenTargetsForward;
    [Tooltip("Delay between playing effect for each target - Play Forward.")]
    [MinValue(0)] 
    public float DelayBeforePlayingReverse;
    [Tooltip("Delay between playing effect for each target - Play Reverse.")]
    [MinValue(0)] 
    public float DelayBetweenTargetsReverse;

    [HorizontalLine(2, EColor.Gray)]
    [Header("Callbacks")]
    [Tooltip("Callback to invoke before playing in forward direction.")]
    public UnityEvent BeforePlayCallback;
    [Tooltip("Callback to invoke after playing in forward direction.")]
    public UnityEvent AfterPlayCallback;
    [Tooltip("Callback to invoke before playing in reverse direction.")]
    public UnityEvent BeforePlayReverseCallback;
    [Tooltip("Callback to invoke after playing in reverse direction.")]
    public UnityEvent AfterPlayReverseCallback;
    #endregion 

    #region Player Functions
    /// <summary>
    /// Play forward.
    /// </summary> 
    [Button("Play FX - (play mode only)")]
    public virtual void Play()
    {
        if (IsReady())
        {
            BeforePlayCallback?.Invoke(); 
            StartCoroutine(PlayCoroutine()); 
        }
    }

    /// <summary>
    /// Play reverse.
    /// </summary> 
    [Button("Play Reverse FX - (play mode only)")]
    public virtual void PlayReverse()
    {
        if (IsReady())
        {
            BeforePlayReverseCallback?.Invoke(); 
            StartCoroutine(PlayReverseCoroutine()); 
        }
    }

    private IEnumerator PlayCoroutine()
    {
        if (DelayBeforePlayingForward > 0)
        {
            yield return new WaitForSeconds(DelayBeforePlayingForward);
        }
        for (int i = 0; i < targets.Count; ++i)
        {
            if (i == targets.Count - 1)
            {
                // Last target, pass callback. 
                StartCoroutine(motionEffect.Play(targets[i], AfterPlayCallback)); 
            } else {
                // Not last target, don't pass callback. 
                StartCoroutine(motionEffect.Play(targets[i], null)); 
            }
            if (DelayBetweenTargetsForward > 0)
            {
                yield return new WaitForSeconds(DelayBetweenTargetsForward);
            }
        }
    }

    private IEnumerator PlayReverseCoroutine()
    {
        if (DelayBeforePlayingReverse > 0)
        {
            yield return new WaitForSeconds(DelayBeforePlayingReverse);
        }
        if (IsReady())
        {
            for (int i = 0; i < targets.Count; ++i)
            {
                if (i == targets.Count - 1)
                {
                    // Last target, pass callback. 
                    StartCoroutine(motionEffect.PlayReverse(targets[i], AfterPlayReverseCallback));
                } else {
                    // Not last target, don't pass callback. 
                    StartCoroutine(motionEffect.PlayReverse(targets[i], null));
                }
                if (DelayBetweenTargetsReverse > 0)
                {
                    yield return new WaitForSeconds(DelayBetweenTargetsReverse);
                }
            }
        }
    }  
    #endregion

    #region Target List Management
    /// <summary>
    /// Adds a target to the list of components to apply the effect to.
    /// </summary>
    /// <param name="target">Target component to add.</param>
    public void AddTarget(T target)
    {
        targets.Add(target); 
    }

    /// <summary>
    /// Clear all targets from the list of components to apply the effect to.
    /// </summary>
    public void ClearTargets()
    {
        targets.Clear(); 
    }

    /// <summary>
    /// Checks if ready to play. 
    /// </summary>
    /// <returns>True if ready to play.</returns>
    public virtual bool IsReady()
    {
        bool ready = true;
        if (!motionEffect)
        {
            if (showWarnings)
            {
#if UNITY_EDITOR
                Debug.LogWarning("Cannot play with null motion FX.", this);
#endif
            }
            ready = false;
        }
        if (targets == null || targets.Count <= 0)
        {
            if (showWarnings)
            {
#if UNITY_EDITOR
                Debug.LogWarning("Cannot play with no targets.", this);
#endif
            }
            ready = false;
        }
        return ready; 
    }
    #endregion 

    #region Internal Methods
    protected void OnValidate()
    {
        NullCheckTargets(); 
        IsReady(); 
    }

    protected void NullCheckTargets()
    {
        if (targets == null)
        {
            targets = new List<T>();
        }
    }

    [Button("Remove duplicate targets")]
    protected virtual void RemoveDuplicateTargets()
    {
        NullCheckTargets(); 
        List<T> copiedTargets = new List<T>(targets); 
        for (int i = 0; i < copiedTargets.Count - 1; ++i)
        {
            for (int j = i + 1; j < copiedTargets.Count; ++j)
            {
                if (copiedTargets[i].Equals(copiedTargets[j]))
                {
                    copiedTargets.RemoveAt(j);
                    j--;
                }
            }
        }
        targets = copiedTargets; 
    }
    #endregion
}
