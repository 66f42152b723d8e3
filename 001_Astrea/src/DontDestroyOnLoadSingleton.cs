/*
 * Keeps the first component of type T alive across scene loads and exposes it through the static
 * Instance. Any later copy destroys its own GameObject in Awake, so the first one stays in place.
 */
using UnityEngine;

public class DontDestroyOnLoadSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;
    public static T Instance { get { return instance; } }

    public static string Name
    {
        get
        {
            if (Instance)
                return Instance.name;

            return DefaultName;
        }
    }
    private static string DefaultName { get { return typeof(T).ToString(); } }

    protected virtual void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            // Destroy is deferred to the end of the frame, so this object's name can still be read
            // for the log.
            Debug.Log(string.Format("Instance value overwritten at {0}. {1} -> {2}", DefaultName, instance.name, GetComponent<T>().name));
            return;
        }

        instance = GetComponent<T>();
        DontDestroyOnLoad(gameObject);
    }
}
