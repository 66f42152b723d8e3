// Stand-in for Easy Save 3 (ES3, global namespace): keys and typed values in a JSON file under persistentDataPath (or in PlayerPrefs), a memory cache written back by StoreCachedFile, and <file>.bac backups.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

public class ES3Settings
{
    public static ES3Settings defaultSettings { get; } = new ES3Settings(ES3.Location.File);

    public string path;
    public ES3.Location location;

    public ES3Settings(ES3.Location location)
    {
        this.location = location;
        path = defaultSettings == null ? "SaveFile.es3" : defaultSettings.path;
    }

    public string FullPath => Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
}

public static class ES3
{
    /// <summary>
    /// Easy Save's Location also has values such as Resources and InternalMS, and this stub lacks
    /// them.
    /// </summary>
    public enum Location { File, PlayerPrefs, Cache }

    // A save file: key -> { "__type": the value's type, "value": the value as JSON }.
    sealed class Data : Dictionary<string, JObject> { }

    static readonly Dictionary<string, Data> cache = new Dictionary<string, Data>();

    static ES3() => UnityEngine.EngineLoop.Resetting += cache.Clear;

    static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.Auto,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        ContractResolver = new ValueResolver(),
    });

    // The engine's value types (Vector3, Color, Random.State, ...) keep their fields only, as the engine stores them.
    sealed class ValueResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            if (objectType.IsValueType && objectType.Namespace != null && objectType.Namespace.StartsWith("UnityEngine"))
                return new List<MemberInfo>(Cloner.SerializedFields(objectType));
            return base.GetSerializableMembers(objectType);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            if (member is FieldInfo) property.Readable = property.Writable = true;
            return property;
        }
    }

    static Data Read(ES3Settings settings)
    {
        string text;
        switch (settings.location)
        {
            case Location.Cache:
                if (!cache.TryGetValue(settings.path, out Data cached))
                    cache[settings.path] = cached = Read(new ES3Settings(Location.File) { path = settings.path });
                return cached;
            case Location.PlayerPrefs:
                text = PlayerPrefs.GetString(settings.path, null);
                break;
            default:
                text = File.Exists(settings.FullPath) ? File.ReadAllText(settings.FullPath) : null;
                break;
        }
        if (string.IsNullOrEmpty(text)) return new Data();
        try
        {
            return JsonConvert.DeserializeObject<Data>(text) ?? new Data();
        }
        catch (JsonException e)
        {
            throw new FormatException($"ES3: the file '{settings.path}' is not a valid save file.", e);
        }
    }

    static void Write(ES3Settings settings, Data data)
    {
        string text = JsonConvert.SerializeObject(data, Formatting.Indented);
        switch (settings.location)
        {
            case Location.Cache:
                cache[settings.path] = data;
                break;
            case Location.PlayerPrefs:
                PlayerPrefs.SetString(settings.path, text);
                break;
            default:
                Directory.CreateDirectory(Path.GetDirectoryName(settings.FullPath));
                File.WriteAllText(settings.FullPath, text);
                break;
        }
    }

    public static void Save<T>(string key, T value, ES3Settings settings)
    {
        Data data = Read(settings);
        Type type = value == null ? typeof(T) : value.GetType();
        data[key] = new JObject
        {
            ["__type"] = type.AssemblyQualifiedName,
            ["value"] = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer),
        };
        Write(settings, data);
    }

    public static T Load<T>(string key, ES3Settings settings)
    {
        if (!Read(settings).TryGetValue(key, out JObject entry))
            throw new KeyNotFoundException($"Key \"{key}\" was not found in file \"{settings.path}\".");
        Type stored = Type.GetType((string)entry["__type"] ?? "");
        Type type = stored != null && typeof(T).IsAssignableFrom(stored) ? stored : typeof(T);
        return (T)entry["value"].ToObject(type, serializer);
    }

    public static T Load<T>(string key, T defaultValue, ES3Settings settings)
        => KeyExists(key, settings) ? Load<T>(key, settings) : defaultValue;

    public static bool KeyExists(string key, ES3Settings settings) => Read(settings).ContainsKey(key);

    public static void DeleteKey(string key) => DeleteKey(key, new ES3Settings(Location.File));

    public static void DeleteKey(string key, ES3Settings settings)
    {
        Data data = Read(settings);
        if (data.Remove(key)) Write(settings, data);
    }

    public static void DeleteFile() => DeleteFile(new ES3Settings(Location.File));

    public static void DeleteFile(string filePath) => DeleteFile(new ES3Settings(Location.File) { path = filePath });

    public static void DeleteFile(ES3Settings settings)
    {
        switch (settings.location)
        {
            case Location.Cache: cache.Remove(settings.path); break;
            case Location.PlayerPrefs: PlayerPrefs.DeleteKey(settings.path); break;
            default: if (File.Exists(settings.FullPath)) File.Delete(settings.FullPath); break;
        }
    }

    // Loads the default file into memory; Location.Cache settings then read and write that copy.
    public static void CacheFile()
    {
        // Only the default file can be cached in this stub, while Easy Save's CacheFile and
        // StoreCachedFile also accept a file path or settings.
        ES3Settings file = new ES3Settings(Location.File);
        cache[file.path] = Read(file);
    }

    public static void StoreCachedFile()
    {
        ES3Settings file = new ES3Settings(Location.File);
        if (cache.TryGetValue(file.path, out Data data)) Write(file, data);
    }

    public static void CreateBackup()
    {
        ES3Settings file = new ES3Settings(Location.File);
        if (File.Exists(file.FullPath)) File.Copy(file.FullPath, file.FullPath + ".bac", true);
    }

    public static bool RestoreBackup(string filePath)
    {
        ES3Settings file = new ES3Settings(Location.File) { path = filePath };
        if (!File.Exists(file.FullPath + ".bac")) return false;
        File.Copy(file.FullPath + ".bac", file.FullPath, true);
        return true;
    }
}
