/*
 * Fires a UnityEvent on the frame the chosen key goes down, checked every Update.
 */
using UnityEngine;
using UnityEngine.Events;

public class KeyCodeEvent : MonoBehaviour
{
    [SerializeField] private KeyCode key;
    [SerializeField] private UnityEvent Event;

    private void Update()
    {
        if (Input.GetKeyDown(key))
        {
            Event?.Invoke();
        }
    }
}
