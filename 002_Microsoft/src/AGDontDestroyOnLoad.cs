using UnityEngine;

/// <summary>
/// Simple script to avoid destroying the root object the script is attached to.
/// </summary>
public class AGDontDestroyOnLoad : MonoBehaviour
{
    /// <summary>
    /// Make this instance not destroyable.
    /// </summary>
    public virtual void Awake()
    {
        // DontDestroyOnLoad only applies in play mode, so an Awake in edit mode skips it.
        if (Application.isPlaying)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
