// Stand-in for UnityEngine.Shader, Material and MaterialPropertyBlock: shader properties are kept by name, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly List<string> names = new List<string>();

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                id = names.Count;
                names.Add(name);
                ids.Add(name, id);
            }
            return id;
        }
    }

    public class ShaderProperties
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public ShaderProperties() { }
        public ShaderProperties(ShaderProperties source) { foreach (var kv in source.values) values[kv.Key] = kv.Value; }

        public T Get<T>(int id, T fallback) => values.TryGetValue(id, out object v) && v is T t ? t : fallback;
        public void Set(int id, object value) { values[id] = value; }
        public bool Has(int id) => values.ContainsKey(id);
        public void Clear() { values.Clear(); }
    }

    public class Material : Object
    {
        private readonly ShaderProperties properties;

        public Material(Shader shader) { this.shader = shader; properties = new ShaderProperties(); }
        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            properties = new ShaderProperties(source.properties);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        /// <summary>
        /// True here only once a value has been set for the name; Unity's HasProperty asks whether
        /// the material's shader declares the property.
        /// </summary>
        public bool HasProperty(string name) => properties.Has(Shader.PropertyToID(name));
        public bool HasProperty(int id) => properties.Has(id);

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => properties.Get(id, 0f);
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => properties.Set(id, value);
        public int GetInt(string name) => GetInt(Shader.PropertyToID(name));
        public int GetInt(int id) => properties.Get(id, 0);
        public void SetInt(string name, int value) => SetInt(Shader.PropertyToID(name), value);
        /// <summary>
        /// The value is stored as a boxed int, so GetFloat on the same id then finds no float and
        /// returns 0f; Unity's SetInt stores the value as a float, so GetFloat would read 3 after
        /// SetInt(id, 3).
        /// </summary>
        public void SetInt(int id, int value) => properties.Set(id, value);
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int id) => properties.Get(id, Color.white);
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => properties.Set(id, value);
        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
        public Vector4 GetVector(int id) => properties.Get(id, Vector4.zero);
        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int id, Vector4 value) => properties.Set(id, value);
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int id) => properties.Get<Texture>(id, null);
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int id, Texture value) => properties.Set(id, value);
    }

    public sealed class MaterialPropertyBlock
    {
        internal ShaderProperties properties = new ShaderProperties();

        public float GetFloat(string name) => properties.Get(Shader.PropertyToID(name), 0f);
        public float GetFloat(int id) => properties.Get(id, 0f);
        public void SetFloat(string name, float value) => properties.Set(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => properties.Set(id, value);
        public void SetColor(string name, Color value) => properties.Set(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => properties.Set(id, value);
        public void SetInt(string name, int value) => properties.Set(Shader.PropertyToID(name), value);
        public void SetInt(int id, int value) => properties.Set(id, value);
    }
}
