/*
 * Publishes the first component of type T through the static Instance but does not keep it across
 * scene loads. A later copy only logs and stays alive, while Instance still points at the first.
 */
using UnityEngine;

public class ReferenceSingleton<T> : MonoBehaviour where T : MonoBehaviour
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
            Debug.Log(string.Format("Instance value overwritten at {0}. {1} -> {2}", DefaultName, instance.name, GetComponent<T>().name));
            return;
        }
        instance = GetComponent<T>();
    }
 }
