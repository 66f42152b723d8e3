using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Cleans up calls to unity events to only trigger when available
/// EG camera.onRenderObject?.Invoke()
/// </summary>
public static class UnityActionExtensions 
{
    /// <summary>
    /// Does nothing when a is null, so callers need no null check of their own.
    /// </summary>
    public static void Execute(this UnityAction a)
    {
        a?.Invoke();
    }

    public static void Toggle(this GameObject o) => o.SetActive(!o.activeSelf);
}
