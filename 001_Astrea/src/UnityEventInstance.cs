/*
 * Holds a UnityEvent that fires whenever Invoke is called, and once in Start if invokeOnStart is
 * set.
 */
using UnityEngine;
using UnityEngine.Events;

public class UnityEventInstance : MonoBehaviour
{
    [SerializeField] private UnityEvent Event;
    [SerializeField] private bool invokeOnStart;
    
    public void Invoke()
    {
        Event?.Invoke();
    }

    private void Start()
    {
        if (invokeOnStart)
        {
            Invoke();
        }
    }
}
