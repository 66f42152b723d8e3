// Stand-in for the engine's scene management: scenes aren't written, a loaded scene holds what the start or a test builds in it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            progress = 1f;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public bool isLoaded { get { int h = handle; return SceneManager.loaded.Any(s => s.handle == h); } }
        public int buildIndex { get; internal set; }
        public bool IsValid() => handle != 0;
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return GameObject.All.Where(g => g.transform.parent == null && !g.isPrefab && g.scene.handle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object obj) => obj is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        static int nextHandle = 1;
        internal static readonly List<Scene> loaded = new List<Scene>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static Scene active;

        internal static readonly Scene DontDestroyOnLoadScene = new Scene { handle = -1, name = "DontDestroyOnLoad", buildIndex = -1 };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount => loaded.Count;
        public static Scene GetSceneAt(int index) => loaded[index];
        public static Scene GetActiveScene()
        {
            if (active.handle == 0) { active = NewScene("Bootstrap"); loaded.Add(active); }
            return active;
        }
        public static Scene GetSceneByName(string name) => loaded.FirstOrDefault(s => s.name == name);

        /// <summary>What a scene holds: the start program or a test builds its objects here when the scene loads.</summary>
        public static void SetSceneContent(string sceneName, Action build) => builders[sceneName] = build;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation { progress = 0.9f };
            pending.Add((sceneName, mode, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Scene scene = GetSceneByName(sceneName);
            AsyncOperation op = new AsyncOperation();
            if (scene.IsValid()) Unload(scene);
            op.Complete();
            return op;
        }

        internal static void ProcessPendingLoads()
        {
            foreach (var p in pending.Where(p => p.op.allowSceneActivation).ToList())
            {
                pending.Remove(p);
                Load(p.name, p.mode);
                p.op.Complete();
            }
        }

        static Scene NewScene(string name) => new Scene { handle = nextHandle++, name = name, buildIndex = loaded.Count };

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (Scene old in loaded.ToList()) Unload(old);
            Scene previous = active;
            Scene scene = NewScene(sceneName);
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active.handle == 0) active = scene;
            Debug.Log($"[Scene] {sceneName} loaded");
            if (builders.TryGetValue(sceneName, out Action build))
            {
                Scene keep = active;
                active = scene;
                build();
                active = keep;
            }
            if (previous != active) activeSceneChanged?.Invoke(previous, active);
            sceneLoaded?.Invoke(scene, mode);
        }

        static void Unload(Scene scene)
        {
            foreach (GameObject root in scene.GetRootGameObjects()) Object.DestroyImmediate(root);
            loaded.Remove(scene);
            if (active == scene) active = default;
            sceneUnloaded?.Invoke(scene);
        }

        internal static void Reset()
        {
            loaded.Clear();
            pending.Clear();
            builders.Clear();
            active = default;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
