/*
 * Stands in for UnityEngine.PlayerPrefs with the same get, set, has, delete and save calls. In the
 * editor each call forwards to PlayerPrefs. In a player, values live in the in-memory _dataDic,
 * which LoadPrefsData fills from the platform manager's Persistency and Save writes back through
 * it. Init, reached from AGCore's delayed setup, loads the data and hooks SaveBeforeQuit into
 * AGCore's quit sequence, so changes are written before the application exits. A separate group of
 * methods reads and writes a plain text settings file under Application.dataPath without touching
 * the dictionary.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class AGPlayerPrefs
{
    /// <summary>
    /// Assigned only by LoadPrefsData in a player; the non-editor branches need Init to have run
    /// first.
    /// </summary>
    private static Dictionary<string, object> _dataDic;
    public const string OnyGameSettingsTextFileName = "TalviRiaettings.ini";

    public const string AllGameSettingsBinarySlotName = "AGReservedGameSettings";
    const string GameSettingsKey = "AGReservedGameSettings";
    public static readonly SaveMetaData AllGameSettingsBinarySlotMetaData = new SaveMetaData
    {
        Title = "Game Settings",
        OptDescription = "OptDescription",
        OptSubTitle = "OptSubTitle",
    };

    internal static void Init(AGCore agCore)
    {
        agCore.OnRequestQuit += SaveBeforeQuit;
        LoadPrefsData();
    }

    public static void LoadPrefsData()
    {
        if (!UnityEngine.Application.isEditor)
        {
            var (result, data) =AGSingletonMonoBehaviour<AGPlatformManager>.Instance.Persistency.LoadGameSettingsSync();
            // A failed load or null data gives an empty dictionary, so the getters return their
            // defaults.
            _dataDic = result == AGLoadResult.Success && data != null ? data : new Dictionary<string, object>();
        }
    }

    /// <summary>
    /// onFinished must be called exactly once so AGCore's completion count reaches the subscriber
    /// total; both branches call it after a synchronous save.
    /// </summary>
    private static void SaveBeforeQuit(System.Action onFinished)
    {
        if (UnityEngine.Application.isEditor)
        {
            UnityEngine.PlayerPrefs.Save();
            onFinished();
        }
        else
        {
            Save();
            onFinished();
        }
    }

    public static void DeleteAll()
    {
        if (UnityEngine.Application.isEditor)
        {
            UnityEngine.PlayerPrefs.DeleteAll();
        }
        else
        {
            // Clearing and then saving writes the empty set at once, whereas DeleteKey changes
            // only memory until Save runs.
            _dataDic.Clear();
            Save();
        }
    }

    public static void DeleteKey(string key)
    {
        if (UnityEngine.Application.isEditor)
        {
            UnityEngine.PlayerPrefs.DeleteKey(key);
        }
        else
        {
            if (_dataDic.ContainsKey(key))
            {
                _dataDic.Remove(key);
            }
        }
    }

    public static float GetFloat(string key)
    {
        return GetFloat(key, 0f);
    }

    public static float GetFloat(string key, float defaultValue)
    {
        if (UnityEngine.Application.isEditor)
        {
            return UnityEngine.PlayerPrefs.GetFloat(key, defaultValue);
        }
        else
        {
            // Stored values are boxed, and unboxing needs the exact type: a key written with
            // SetInt and read with GetFloat throws InvalidCastException rather than converting.
            return (float)(_dataDic.TryGetValue(key, out var value) ? value : defaultValue);
        }
    }

    public static int GetInt(string key)
    {
        return GetInt(key, 0);
    }

    public static int GetInt(string key, int defaultValue)
    {
        if (UnityEngine.Application.isEditor)
        {
            return UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
        }
        else
        {
            return (int)(_dataDic.TryGetValue(key, out var value) ? value : defaultValue);
        }
    }

    public static string GetString(string key)
    {
        return GetString(key, "");
    }

    public static string GetString(string key, string defaultValue)
    {
        if (UnityEngine.Application.isEditor)
        {
            return UnityEngine.PlayerPrefs.GetString(key, defaultValue);
        }
        else
        {
            // A key that is present with a null value returns null, not defaultValue.
            return (string)(_dataDic.TryGetValue(key, out var value) ? value : defaultValue);
        }
    }

    public static bool HasKey(string key)
    {
        if (UnityEngine.Application.isEditor)
        {
            return UnityEngine.PlayerPrefs.HasKey(key);
        }
        else
        {
            return _dataDic.ContainsKey(key);
        }
    }

    public static void Save()
    {
        if (UnityEngine.Application.isEditor)
        {
            UnityEngine.PlayerPrefs.Save();
        }
        else
        {
            // The whole dictionary is passed on every save.
            AGSingletonMonoBehaviour<AGPlatformManager>.Instance.Persistency.SaveGameSettingsSync(_dataDic);
        }
    }
    
    public static void SetFloat(string key, float value)
    {
        if (UnityEngine.Application.isEditor)
        {
            UnityEngine.PlayerPrefs.SetFloat(key, value);
        }
        else
        {
            _dataDic[key] = value;
        }
    }

    public static void SetInt(string key, int value)
    {
        if (UnityEngine.Application.isEditor)
        {
            UnityEngine.PlayerPrefs.SetInt(key, value);
        }
        else
        {
            _dataDic[key] = value;
        }
    }

    public static void SetString(string key, string value)
    {
        if (UnityEngine.Application.isEditor)
        {
            UnityEngine.PlayerPrefs.SetString(key, value);
        }
        else
        {
            _dataDic[key] = value;
        }
    }
    
    /// <summary>
    /// These settings-file methods use the same path in the editor and in a player, and they bypass
    /// both the dictionary and PlayerPrefs.
    /// </summary>
    public static bool HasGameSettings()
    {
        return File.Exists(Path.Combine(UnityEngine.Application.dataPath, OnyGameSettingsTextFileName));
    }
    
    public static void SetGameSettings(List<string> allLines)
    {
        File.WriteAllLines(Path.Combine(UnityEngine.Application.dataPath, OnyGameSettingsTextFileName), allLines);
    }

    /// <summary>
    /// File.ReadAllLines throws FileNotFoundException when the file is missing; HasGameSettings
    /// checks the same path.
    /// </summary>
    public static List<string> GetGameSettings()
    {
        return File.ReadAllLines(Path.Combine(UnityEngine.Application.dataPath, OnyGameSettingsTextFileName)).ToList();
    }
}
