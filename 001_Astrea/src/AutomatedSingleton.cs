/*
 * Gives each MonoBehaviour type T one shared instance: Instance reuses the cached one, else finds
 * one in the scene, else creates a GameObject named after T and adds T, whose Awake then caches
 * it.
 */
using UnityEngine;

public class AutomatedSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    var singleton = new GameObject(AutomatedSingleton<T>.DefaultName);
                    return singleton.AddComponent<T>();
                }
            }
            return instance;

        }
    }

    public static string Name
    {
        get
        {
            if (!Instance) return DefaultName;
            return Instance.name;
        }
    }

    public static string DefaultName
    {
        get
        {
            return typeof(T).ToString();
        }
    }

    /// <summary>
    /// This runs before AddComponent returns the new component; a copy whose Awake finds instance
    /// already set switches its own GameObject off.
    /// </summary>
    protected virtual void Awake()
    {
        if (instance != null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            instance = GetComponent<T>();
        }
    }
}
