/*
 * Finds mod folders, reads their files and passes the parsed content to typed mod handlers.
 * ModBase holds the ModCanvas and a json-reading helper. ModBaseJson<T0, T1> runs the load:
 * LoadMod walks every mod directory, reads its manifest for the published id and skips disabled
 * mods. Each file becomes either a sprite or a deserialized T1, and the subclass collects and
 * applies the entries before ModIsLoaded fires.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GalreNia;
using Newtonsoft.Json;

namespace Astrea
{
    public abstract class ModBase : ScriptableObject
    {
        public const string manifestjsonPartPath = @"\modmanifest.json";

        protected ModCanvas modCanvas;
        [System.NonSerialized] protected bool isInitialized = false;
        
        public abstract void Initialize(bool isFirstTime = true);
        public abstract string GetPartModFolder();

        public virtual void InitializeAwake() { }

        /// <summary>
        /// The canvas must be stored before Initialize runs, because LoadMod reads the mod loader
        /// and workshop from it.
        /// </summary>
        public void Initialize(ModCanvas modCanvas, bool isFirstTime = true)
        {
            this.modCanvas = modCanvas;
            Initialize(isFirstTime);
        }

        public virtual List<string> GetAllJsonsContent(string modDirectoryPath)
        {
            // Part folders start with a backslash, so they are appended directly to the mod path.
            // Every file whose name contains ".json" is read; unreadable ones are logged and
            // skipped.
            var fileEntries = Directory.GetFiles(modDirectoryPath + GetPartModFolder()).Where(name => name.Contains(".json")).ToList();
            List<string> jsonContents = new List<string>();

            for (int i = 0; i < fileEntries.Count; i++)
            {
                try
                {
                    using (StreamReader readInfo = new StreamReader(fileEntries[i]))
                    {
                        string json = readInfo.ReadToEnd();
                        jsonContents.Add(json);
                    }
                }
                catch (System.Exception)
                {
                    Debug.Log("Path doesnt exists or file has wrong format.");
                }
            }
            return jsonContents;
        }

        public virtual string GenerateReadmeContent()
        {
            return "### if you will not use this mod, you can delete this folder.";
        }
    }

    public abstract class ModBaseJson <T0, T1> : ModBase
    {
        protected abstract List<T0> GetModInfoList(List<T0> modInfoList, T1 deserializedObject, string modId);
        protected abstract bool LoadModInfoFromMod(List<T0> modInfoList, string publishedId);
        protected abstract void ModIsLoaded();
        [SerializeField, HideInInspector] protected List<Sprite> loadedSprites = new List<Sprite>();

        /// <summary>
        /// Matches while ignoring spaces and letter case, so "Fire Die" finds a sprite named
        /// "firedie"; returns null when no sprite matches.
        /// </summary>
        protected Sprite GetSprite(string spriteName)
        {
            for (int i = 0; i < loadedSprites.Count; i++)
            {
                if (loadedSprites[i].name.Replace(" ", "").ToLower() == spriteName.Replace(" ", "").ToLower())
                {
                    return loadedSprites[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Sprites are cleared on every call. Only the first call reads files; later calls re-raise
        /// ModIsLoaded only when an earlier load applied something.
        /// </summary>
        public override void Initialize(bool isFirstTime = true)
        {
            loadedSprites.Clear();

            if (isFirstTime)
            {
                LoadMod(GetPartModFolder());
                return;
            }

            if (isInitialized)
                ModIsLoaded();
        }

        /// <summary>
        /// Spaces are removed before parsing. Null or non-integer text gives -2, so " 12 " gives 12
        /// and "X" gives -2.
        /// </summary>
        protected int GetActionValueParsed(string actionValueString)
        {
            actionValueString = actionValueString?.Replace(" ", "");
            if (!int.TryParse(actionValueString, out int value))
                value = -2;
            return value;
        }

        protected void LoadMod(string partModFolder)
        {
            var disabledModsIds = modCanvas.ModLoader.GetAllDisabledModsIDs();
            var modsPath = modCanvas.CurrentWorkshop.GetAllModsDirectoryPaths(null);

            bool hasMod = false;
            for (int i = 0; i < modsPath.Count; i++)
            {
                string modPath = modsPath[i];

                if (Directory.Exists(modPath + partModFolder))
                {
                    var publishedId = GetPublishedId(modPath);
                    var directoryName = Path.GetFileName(modPath);

                    // A mod is skipped when its directory name is disabled, or when its directory
                    // is named after its published id and that id is disabled.
                    if (directoryName != publishedId || !disabledModsIds.Contains(publishedId))
                    {
                        if (!disabledModsIds.Contains(directoryName))
                        {
                            var modInfoList = GetAllModInfoFromMod(modPath, partModFolder);

                            if (modInfoList.Count > 0)
                            {
                                string publishedIdToAdd = publishedId;
                                // A published id of "0" is replaced by the directory name, so the
                                // subclass still receives an identifying id.
                                if (publishedId == "0")
                                {
                                    publishedIdToAdd = directoryName;
                                }
                                if (LoadModInfoFromMod(modInfoList, publishedIdToAdd))
                                {
                                    hasMod = true;
                                }
                            }
                        }
                    }
                }
            }
            // isInitialized is set only when some mod applied something, which later
            // Initialize(false) calls check.
            if (hasMod)
            {
                isInitialized = true;
                ModIsLoaded();
            }
        }

        private List<T0> GetAllModInfoFromMod(string path, string modPartFolder)
        {
            var fileEntries = Directory.GetFiles(path + modPartFolder);

            List<T0> modInfoList = new List<T0>();

            // Every file is first tried as an image. If LoadImage fails, it is read as JSON into
            // T1 and passed to GetModInfoList with its file name as id. Any exception, such as bad
            // JSON, skips only that file.
            for (int i = 0; i < fileEntries.Length; i++)
            {
                try
                {
                    // The 4x4 size is only a starting point; LoadImage resizes the texture to the
                    // loaded image.
                    Texture2D texture = new Texture2D(4, 4, TextureFormat.BC7, false);
                    byte[] fileData = File.ReadAllBytes(fileEntries[i]);

                    if (texture.LoadImage(fileData))
                    {
                        // Sprites cover the whole texture with a centered pivot and 100 pixels per
                        // unit, and are named after the file so GetSprite can find them.
                        Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100.0f);
                        newSprite.name = Path.GetFileNameWithoutExtension(fileEntries[i]);
                        loadedSprites.Add(newSprite);
                    }
                    else
                    {
                        using (StreamReader readInfo = new StreamReader(fileEntries[i]))
                        {
                            string json = readInfo.ReadToEnd();
                            modInfoList = GetModInfoList(modInfoList, JsonConvert.DeserializeObject<T1>(json), Path.GetFileNameWithoutExtension(fileEntries[i]));
                        }
                    }
                }
                catch (System.Exception)
                {
                    Debug.Log("Path doesnt exists or file has wrong format.");
                }
            }
            return modInfoList;
        }

        protected string GetPublishedId(string path)
        {
            string publishId = "";

            using (StreamReader readInfo = new StreamReader(path + manifestjsonPartPath))
            {
                var manifestJson = readInfo.ReadToEnd();
                var modInfo = JsonConvert.DeserializeObject<WorkshopBase.ModInfo>(manifestJson);
                publishId = modInfo.publishedId;
            }
            return publishId;
        }
    }
}
