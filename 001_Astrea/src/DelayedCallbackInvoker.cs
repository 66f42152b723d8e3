/*
 * Invokes a list of UnityEvents one after another from a coroutine, either front to back or back
 * to front. Each run first waits DelayAtStart seconds, then waits DelayBetweenCallbacks after
 * every callback, including the last one. A zero delay skips its wait. Each button press starts an
 * independent coroutine, so several runs can overlap.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class DelayedCallbackInvoker : MonoBehaviour
{
    [HorizontalLine(2f, EColor.Gray), Header("Delays")]
    [Tooltip("Delay before callbacks."),MinValue(0)]public float DelayAtStart;
    
    [Tooltip("Delay between callbacks."),MinValue(0)]public float DelayBetweenCallbacks;

    [HorizontalLine(2f, EColor.Gray), Header("Callbacks")]
    public List<UnityEvent> callbacks;


    [Button("Run")]
    public void Run()
    {
        StartCoroutine(RunRoutine());
    }

    [Button("Run Reverse")]
    public void RunReverse()
    {
        StartCoroutine(RunReverseRoutine());
    }
    
    
    public IEnumerator RunRoutine()
    {
        if (DelayAtStart > 0)
        {
            yield return new WaitForSeconds(DelayAtStart);
        }

        for (int i = 0; i < callbacks.Count; i++)
        {
            // Null entries in the list are skipped without breaking the sequence.
            callbacks[i]?.Invoke();
            
            if(DelayBetweenCallbacks > 0)
                yield return new WaitForSeconds(DelayBetweenCallbacks);
        }
        
        // This last yield only delays the coroutine's end by one more frame.
        yield return null;
    }
    
    public IEnumerator RunReverseRoutine()
    {
        if (DelayAtStart > 0)
        {
            yield return new WaitForSeconds(DelayAtStart);
        }

        for (int i = callbacks.Count - 1; i >= 0; i--)
        {
            callbacks[i]?.Invoke();
            
            if (DelayBetweenCallbacks > 0)
                yield return new WaitForSeconds(DelayBetweenCallbacks);
        }

        yield return null;
    }
}
