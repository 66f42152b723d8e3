/*
 * Loads the T asset from a Resources folder by the type's full name on first access and caches it;
 * a missing asset yields null and is looked up again on the next access.
 */
using UnityEngine;
using NaughtyAttributes;

public class ScriptableSingleton<T> : ScriptableObject where T : ScriptableObject
{
    private static T instance;
    public const string FolderPath = "";
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<T>(typeof(T).ToString());
            }
            return instance;
        }
    }
}
