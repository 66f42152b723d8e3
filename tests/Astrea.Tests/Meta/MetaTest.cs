using System.IO;
using System.Reflection;
using UnityEngine;

namespace Astrea.Tests.Meta
{
    /// <summary>Starts the program through the Bootstrap scene, as the player does, with its own save folder.</summary>
    public abstract class MetaTest : EngineTest
    {
        protected string SavePath => Path.Combine(DataFolder, "SaveFile.sav");

        protected static T Asset<T>(string name) where T : ScriptableObject => SceneContent.Asset<T>(name);

        protected static SaveSystem Save => Asset<SaveSystem>("saveSystem");

        /// <summary>The program's start: GameInitializer picks the save file, builds the cache and loads the records.</summary>
        protected static SceneContent Boot()
        {
            // Statics of the program and its platform library: a new process starts with them cleared.
            GameInitializer.ResetInitialize();
            typeof(AGCore).GetMethod("ResetBaseData", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            SceneContent scene = BootstrapScene.Build();
            EngineLoop.Run(3);
            return scene;
        }

        protected static SceneContent Reboot()
        {
            Restart();
            return Boot();
        }

        /// <summary>A root panel whose FadeCanvasGroup fields hold faders, as the scene's prefabs have them.</summary>
        protected static T Panel<T>(SceneContent scene, string name = null) where T : Component
        {
            T panel = scene.Add<T>(name);
            for (System.Type t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (f.FieldType == typeof(FadeCanvasGroup)) f.SetValue(panel, Fader(scene, panel));
            return panel;
        }

        /// <summary>The statistics assets a component names, each given its ID as its asset file has it (here: the field name).</summary>
        protected static void NameStatistics(object owner)
        {
            foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                if (f.GetValue(owner) is GalreNia.StatisticsData data && string.IsNullOrEmpty(data.GetID())) data.Set("ID", f.Name);
        }

        /// <summary>A prefab asset: its components' fields filled the way its file holds them, kept out of the scene.</summary>
        protected static GameObject Filled(GameObject go)
        {
            SceneContent content = new SceneContent();
            foreach (Component c in go.GetComponents<Component>()) content.Track(c);
            content.Load();
            return go;
        }

        /// <summary>The program booted with its localization table loaded, and the main menu scene's initializer, which raises the compendium and stats event.</summary>
        protected static SceneContent MainMenu()
        {
            Boot().Find<LocalizationManager>().gameObject.SetActive(true);
            EngineLoop.RunUntil(() => ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded, 60);
            SceneContent scene = new SceneContent();
            scene.Add<GalreNia.CoroutineHandler>();
            BootstrapScene.AddInput(scene);
            scene.Add<MainMenuInitializer>();
            return scene;
        }

        /// <summary>A child holding a CanvasGroup and a FadeCanvasGroup, as the prefabs have them.</summary>
        protected static FadeCanvasGroup Fader(SceneContent scene, Component parent)
        {
            CanvasGroup group = scene.AddChild<CanvasGroup>(parent, "Fade");
            return scene.Track(group.gameObject.AddComponent<FadeCanvasGroup>());
        }
    }
}
