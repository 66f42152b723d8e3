// Stand-in for the engine's Instantiate: copies a GameObject with its components and children (serialized fields only,
// references inside the copied hierarchy pointing at the copies), or a ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                // The engine keeps all the state of its own components and values, whatever their access.
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    bool marked = f.GetCustomAttributes().Any(a => a.GetType().Name.StartsWith("SerializeField") || a.GetType().Name.StartsWith("SerializeReference"));
                    if (!engineType && !marked && f.IsDefined(typeof(CompilerGeneratedAttribute))) continue;
                    if ((f.IsPublic || marked || engineType) && IsSerializable(f.FieldType)) fields.Add(f);
                }
            }
            return fieldCache[type] = fields.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            // Nested collections such as List<List<int>> or int[][] pass here and are copied;
            // Unity serializes neither, so its clone keeps the field's initial value.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            // Interface and abstract field types are refused even when marked
            // [SerializeReference], so such fields are not copied, while Unity copies them; Unity
            // also keeps two [SerializeReference] fields that share one object sharing its copy,
            // whereas CopyValue gives each its own.
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsSerializable || t.IsValueType && t.Assembly == typeof(Object).Assembly;
        }

        internal static Object Clone(Object original, Transform parent, bool worldSpace)
        {
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>(), 0);
                copy.name = so.name + "(Clone)";
                return ScriptableObject.Load(copy);
            }
            if (!(original is GameObject) && !(original is Component))
            {
                Type type = original.GetType();
                ConstructorInfo copier = type.GetConstructor(new[] { type });
                Object copy = copier != null ? (Object)copier.Invoke(new object[] { original }) : (Object)Activator.CreateInstance(type, true);
                if (copier == null) CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CreateShell(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
                else if (pair.Key is Transform t) ((Transform)pair.Value).CopyFrom(t, false);
            if (parent != null) clone.transform.SetParent(parent, worldSpace);
            if (!worldSpace || parent == null)
            {
                clone.transform.localPosition = source.transform.localPosition;
                clone.transform.localRotation = source.transform.localRotation;
                clone.transform.localScale = source.transform.localScale;
            }
            foreach (GameObject g in clone.Hierarchy().ToList())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour b && !b.destroyed) b.Activate();
            return original is GameObject ? (Object)clone : map[original];
        }

        static GameObject CreateShell(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0])
            {
                layer = source.layer, tag = source.tag,
            };
            go.SetActiveQuiet(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(go);
                go.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledQuiet(b.enabled);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CreateShell(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>The engine's loader never leaves a serialized string, list, array or plain serializable class null.</summary>
        internal static void InitSerializedDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string)) value = "";
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract) continue;
                    else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                        value = Activator.CreateInstance(t, true);
                    else continue;
                    f.SetValue(target, value);
                }
                if (!t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && !(value is IList)
                    && t.IsClass && t.IsSerializable)
                    InitSerializedDefaults(value, depth + 1);
            }
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth + 1));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > 10) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            if (!t.IsSerializable && !(t.IsValueType && t.Assembly == typeof(Object).Assembly)) return value;
            object clone = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, clone, map, depth);
            return clone;
        }
    }

    public sealed partial class GameObject
    {
        internal void SetActiveQuiet(bool value) => activeSelfValue = value;
    }

    public partial class Behaviour
    {
        internal void SetEnabledQuiet(bool value) => enabledValue = value;
    }

    public partial class Transform
    {
        internal void CopyFrom(Transform other, bool hierarchy)
        {
            localPosition = other.localPosition; localRotation = other.localRotation; localScale = other.localScale;
            if (this is RectTransform r && other is RectTransform o)
            { r.anchorMin = o.anchorMin; r.anchorMax = o.anchorMax; r.pivot = o.pivot; r.sizeDelta = o.sizeDelta; }
        }
    }
}
