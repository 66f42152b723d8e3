/*
 * Saves a list of ScriptableObject assets as indented JSON files in
 * Application.persistentDataPath, one file per list entry, through three inspector buttons. Each
 * file name is built from gameDataFileName and the entry's index, so reordering or inserting into
 * the list changes which file each asset reads. Loading overwrites the asset's fields in place and
 * writes a fresh file when none exists. Deleting first resets each asset to its build state.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[CreateAssetMenu(menuName = "Tools/ScriptableObjectsSaveSystem")]
public class ScriptableObjectsSaveSystem : ScriptableObject
{
    private string gameDataFileName = "SaveData";

    [Header("Scriptable Objects List")]
    public List<ScriptableObject> objectsToPersist;

    [Button()]
    public void SaveData()
    {
        Debug.Log("Saving data");
        for(int i = 0; i < objectsToPersist.Count; i++)
        {
            ScriptableObject obj = objectsToPersist[i];
            // For example, the entry at index 2 maps to SaveData2.json.
            var filePath = Path.Combine(Application.persistentDataPath, $"{gameDataFileName}{i}.json");
            File.WriteAllText(filePath, JsonUtility.ToJson(obj, true));

            if (File.Exists(filePath))
                Debug.Log("Data saved at " + filePath);
        }
        
    }

    [Button()]
    public void LoadData()
    {
        Debug.Log("Trying to load");
        for (int i = 0; i < objectsToPersist.Count; i++)
        {
            var filePath = Path.Combine(Application.persistentDataPath, $"{gameDataFileName}{i}.json");
            Debug.Log(filePath);
            if (File.Exists(filePath))
            {
                Debug.Log("File exists, loading file");
                var fileContent = File.ReadAllText(filePath);
                // FromJsonOverwrite copies the stored fields into the existing asset instead of
                // creating a new object.
                JsonUtility.FromJsonOverwrite(fileContent, objectsToPersist[i]);
            }
            else
            {
                Debug.Log("File not found, creating a new one");
                // A missing file is created from the asset's current values, so the next load
                // finds it.
                File.WriteAllText(filePath, JsonUtility.ToJson(objectsToPersist[i], true));
            }
        }
    }

    [Button()]
    public void DeleteFile()
    {
        for (int i = 0; i < objectsToPersist.Count; i++)
        {
            (objectsToPersist[i] as IResetableBuildState).OnResetToBuildState();

            var filePath = Path.Combine(Application.persistentDataPath, $"{gameDataFileName}{i}.json");
            Debug.Log(filePath);
            // File.Delete does not throw when the file is absent, so entries that were never saved
            // are simply reported as deleted.
            File.Delete(filePath);
            if (File.Exists(filePath))
            {
                Debug.Log("File still exists");
            }
            else
            {
                Debug.Log("File deleted");
            }
        }
    }
}
