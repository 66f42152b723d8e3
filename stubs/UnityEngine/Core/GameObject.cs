// Stand-in for the engine's GameObject: components, activation (Awake/OnEnable/OnDisable) and look-ups.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool activeSelfValue = true;

        public Transform transform { get; private set; }
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and reports an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public Scene scene { get; internal set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene = SceneManager.GetActiveScene();
            All.Add(this);
            bool rect = components.Contains(typeof(RectTransform));
            transform = rect ? new RectTransform() : new Transform();
            transform.Attach(this);
            this.components.Add(transform);
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        internal bool isPrefab;

        /// <summary>Stands in for a prefab asset: a GameObject outside every scene, whose components don't wake until it is instantiated.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray()) { isPrefab = true };
            foreach (Type t in components.Where(t => t != typeof(RectTransform))) go.AddComponent(t);
            return go;
        }

        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && !isPrefab && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            List<GameObject> tree = Hierarchy().ToList();
            Dictionary<GameObject, bool> before = tree.ToDictionary(g => g, g => g.activeInHierarchy);
            activeSelfValue = value;
            foreach (GameObject g in tree)
            {
                bool now = g.activeInHierarchy;
                if (now == before[g]) continue;
                foreach (Component c in g.components.ToArray())
                    if (c is Behaviour b && !b.destroyed) { if (now) b.Activate(); else b.Deactivate(); }
            }
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject g in child.gameObject.Hierarchy()) yield return g;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type.IsInstanceOfType(transform)) return transform;
                RectTransform rect = new RectTransform();
                rect.CopyFrom(transform);
                rect.Attach(this);
                components[components.IndexOf(transform)] = rect;
                transform = rect;
                return rect;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in new[] { r.m_Type0, r.m_Type1 })
                    if (required != null && GetComponent(required) == null) AddComponent(required);
            Component c = (Component)Activator.CreateInstance(type);
            c.name = name;
            c.Attach(this);
            Cloner.InitSerializedDefaults(c);
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy) b.Activate();
            return c;
        }

        internal void Remove(Component c) => components.Remove(c);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => !((Object)(object)c).destroyed);
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => transform.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => transform.GetComponentsInParent<T>(includeInactive);
        /// <summary>
        /// Only compares strings here, while Unity reports an error for a tag that is not defined
        /// in its tag manager.
        /// </summary>
        public bool CompareTag(string value) => tag == value;

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in All.Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
                {
                    Transform found = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return root;
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return All.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
        }
        /// <summary>
        /// An unknown tag just gives null here, and an empty array in FindGameObjectsWithTag, while
        /// Unity throws a UnityException for a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => All.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => All.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            bool wasActive = activeInHierarchy;
            foreach (Component c in components.ToArray())
            {
                if (c is Behaviour b && wasActive) b.Deactivate();
                c.DestroyComponent();
            }
            destroyed = true;
            transform.SetParent(null, false);
            All.Remove(this);
        }
    }

    public partial class Component : Object
    {
        GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }

        internal void Attach(GameObject go) => owner = go;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.FindInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.FindInChildren<T>(includeInactive).ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false) => transform.FindInParents<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => transform.FindInParents<T>(includeInactive).ToArray();
        public bool CompareTag(string value) => owner.tag == value;

        internal virtual void DestroyComponent()
        {
            if (this is MonoBehaviour mb) mb.RunDestroy();
            destroyed = true;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            // Destroying a Transform destroys its whole GameObject in this stub, while Unity
            // refuses to destroy a Transform and logs an error saying to destroy the GameObject
            // instead.
            if (this is Transform) { owner.DestroyNow(); return; }
            if (this is Behaviour b && owner.activeInHierarchy) b.Deactivate();
            DestroyComponent();
            owner.Remove(this);
        }
    }

    public partial class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool awoken;
        internal bool onEnabled;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObject == null || !gameObject.activeInHierarchy) return;
                if (value) Activate(); else Deactivate();
            }
        }
        public bool isActiveAndEnabled => enabledValue && !destroyed && gameObject != null && gameObject.activeInHierarchy;

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabledValue && !onEnabled)
            {
                onEnabled = true;
                if (this is MonoBehaviour mb) EngineLoop.Register(mb);
                Messages.Send(this, "OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (this is MonoBehaviour mb && !gameObject.activeInHierarchy) mb.StopAllCoroutines();
            if (!onEnabled) return;
            onEnabled = false;
            Messages.Send(this, "OnDisable");
        }
    }
}
