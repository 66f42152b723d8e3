// What a scene and the project's assets hold, since neither is written here: the start program and the tests build
// a scene's objects with this, the way the engine's loader would set them up from the scene and asset files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public class SceneContent
{
    static readonly Dictionary<(Type, string), ScriptableObject> assets = new Dictionary<(Type, string), ScriptableObject>();
    readonly List<GameObject> roots = new List<GameObject>();
    readonly List<Component> components = new List<Component>();
    readonly List<Type> startDisabled = new List<Type>();

    /// <summary>The asset a serialized field names: one per type and field name, its own fields filled the same way.</summary>
    public static T Asset<T>(string name = null) where T : ScriptableObject => (T)Asset(typeof(T), name ?? typeof(T).Name);

    public static ScriptableObject Asset(Type type, string name)
    {
        var key = (type, name.ToLowerInvariant());
        if (assets.TryGetValue(key, out ScriptableObject found) && found) return found;
        return ScriptableObject.LoadAsset(type, so =>
        {
            so.name = name;
            assets[key] = so;
            FillAssets(so);
            // An asset file keeps its own ID: an empty one takes the asset's name.
            foreach (FieldInfo f in SerializedFields(so))
                if (f.FieldType == typeof(string) && f.Name.Equals("ID", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty((string)f.GetValue(so)))
                    f.SetValue(so, name);
        });
    }

    /// <summary>Forgets the assets, as a fresh start of the program does.</summary>
    public static void ForgetAssets() => assets.Clear();

    /// <summary>The fields a scene or asset file sets: serialized (by value or by reference) and shown in the inspector (hidden ones keep their defaults).</summary>
    static IEnumerable<FieldInfo> SerializedFields(object target)
    {
        for (Type t = target.GetType(); t != null && t.Assembly.GetName().Name == "Astrea"; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference))) && !f.IsDefined(typeof(HideInInspector)))
                    yield return f;
    }

    static void FillAssets(object target)
    {
        foreach (FieldInfo f in SerializedFields(target))
            if (IsAsset(f.FieldType) && f.GetValue(target) == null)
                f.SetValue(target, Asset(f.FieldType, f.Name.TrimStart('_')));
    }

    static bool IsAsset(Type t) => typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters;

    /// <summary>A prefab asset: its components' fields filled the way its file holds them, kept out of the scene.</summary>
    public static GameObject Prefab(string name, params Type[] types)
    {
        GameObject go = GameObject.Prefab(name, types);
        SceneContent content = new SceneContent();
        foreach (Component c in go.GetComponents<Component>()) content.Track(c);
        content.Load();
        return go;
    }

    /// <summary>A root object of the scene, inactive until Load.</summary>
    public T Add<T>(string name = null) where T : Component
    {
        GameObject go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        roots.Add(go);
        return Track(go.GetComponent<T>() ?? go.AddComponent<T>());
    }

    /// <summary>A component on a child object of parent.</summary>
    public T AddChild<T>(Component parent, string name = null) where T : Component
    {
        GameObject go = new GameObject(name ?? typeof(T).Name);
        go.transform.SetParent(parent.transform, false);
        return Track(go.GetComponent<T>() ?? go.AddComponent<T>());
    }

    public T Track<T>(T component) where T : Component
    {
        if (!components.Contains(component)) components.Add(component);
        return component;
    }

    public T Find<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    /// <summary>Components of this type are saved disabled in the scene: they wake but don't run until enabled.</summary>
    public void StartDisabled<T>() where T : Behaviour => startDisabled.Add(typeof(T));

    /// <summary>
    /// Fills what the scene file would: assets by type and field name; a field that names one of the project's components
    /// gets the one the scene holds, else a child object holding one; a field of an engine or UI component or a
    /// GameObject gets a child object of its own. Then wakes every root, in order.
    /// </summary>
    public void Load()
    {
        for (int i = 0; i < components.Count; i++)
        {
            Component c = components[i];
            FillAssets(c);
            foreach (FieldInfo f in SerializedFields(c))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) is Object o && o) continue;
                if (t == typeof(GameObject))
                {
                    GameObject child = new GameObject(f.Name);
                    child.transform.SetParent(c.transform, false);
                    f.SetValue(c, child);
                }
                else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                {
                    bool projectType = t.Assembly.GetName().Name == "Astrea";
                    Component existing = projectType ? components.FirstOrDefault(x => t.IsInstanceOfType(x) && x != c) : null;
                    if (existing == null)
                    {
                        GameObject child = new GameObject(f.Name);
                        child.transform.SetParent(c.transform, false);
                        existing = Track(child.GetComponent(t) ?? child.AddComponent(t));
                    }
                    f.SetValue(c, existing);
                }
            }
        }
        foreach (Behaviour b in components.OfType<Behaviour>())
            if (startDisabled.Any(t => t.IsInstanceOfType(b))) b.enabled = false;
        foreach (GameObject root in roots) root.SetActive(true);
    }
}
