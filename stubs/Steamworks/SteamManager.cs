// Stand-in for Steamworks.NET's SteamManager script (global namespace): one kept instance that starts the Steam API; Steam is not running, so Initialized stays false.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager instance;
    bool initialized;

    // As the script does, asking for the instance before one exists makes one.
    public static SteamManager Instance => instance != null ? instance : new GameObject("SteamManager").AddComponent<SteamManager>();
    public static bool Initialized => instance != null && instance.initialized;

    public AppId_t AppID => SteamUtils.GetAppID();

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        initialized = SteamAPI.Init();
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }
}
