/*
 * Defines the workshop backend contract plus the local mod-project handling that backends share.
 * Initialize must run first: it stores the canvas and loader and builds the projects root under
 * Unity's persistentDataPath, which the folder helpers read. CreateNewLocalModFolder scaffolds a
 * project with a placeholder manifest, a blank preview image and one README per mod part.
 * Subclasses later read that modmanifest.json, using currentModFolderPath to track the project
 * being published.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using System.Linq;
using AstreaDebugSystem;

namespace Astrea
{
    public abstract class WorkshopBase
    {
        /// <summary>
        /// Manifests start with this id, and backends read it as "not yet published".
        /// </summary>
        public const string undefinedPublishedID = "0";
        /// <summary>
        /// Joined to persistentDataPath with a backslash separator, as are the other paths built in
        /// these files.
        /// </summary>
        public const string folderPathYourMods = "\\YourModProjects";
        protected string yourModProjectsPath;
        protected ModLoaderMod modLoader;
        /// <summary>
        /// Project folder being created or updated; a subclass sets it before the calls that read
        /// its manifest.
        /// </summary>
        protected string currentModFolderPath;
        /// <summary>
        /// Filled by SteamWorkshop's GetTotalSubscribedItems, which clears the list first.
        /// </summary>
        protected List<string> modsIDsList;
        protected ModCanvas modCanvas;

        public class ModInfo
        {
            /// <summary>
            /// Newtonsoft.Json writes these field names as the keys of modmanifest.json.
            /// </summary>
            public string publishedId, title, description, patchNotes;
        }

        public class ModFolderInfo
        {
            public ModInfo modInfo;
            public string folderPath;
        }

        public abstract bool IsItemInstalled(string id);
        public abstract bool IsItemSubscribed(string id);
        public abstract void DownloadItem(string id);
        public abstract void SubscribeItem(string id);
        public abstract int GetTotalSubscribedItems();
        public abstract List<string> GetAllSubscribedModsIDs();
        public abstract List<ModFolderInfo> GetAllModsInstalledFolderInfo(List<string> ignoreIdsList = null);
        public abstract ModFolderInfo GetModLoaderInstalledFolderInfo();
        public abstract ModFolderInfo GetModFolderInfo(string id);
        public abstract void UpdateItem(string id);
        public abstract void CreateItem(string modFolderPath);
        public abstract void InstallModLoader();
        public abstract bool IsModLoaderInstalled();
        public abstract void InitializeModLoader();
        public abstract void OpenModLoader();
        public abstract void OpenModBrowser();
        public abstract void OpenAgreementPage();
        public abstract string GetPublishedIdByLocalPath(string path);
        public abstract bool UpdateMod(string localModFolder);
        public abstract void OpenMod(string id);
        public abstract void OpenModLocalFolder(string localModFolder);
        public abstract List<string> GetAllModsDirectoryPaths(List<string> ignoreIdsList = null);

        public virtual void Initialize(ModCanvas modCanvas, ModLoaderMod modLoader)
        {
            this.modCanvas = modCanvas;
            this.modLoader = modLoader;
            yourModProjectsPath = Application.persistentDataPath + folderPathYourMods;
        }

        public virtual void CreateNewLocalModFolder()
        {
            // Generate new mod folder
            if(!Directory.Exists(yourModProjectsPath))
            {
                Directory.CreateDirectory(yourModProjectsPath);
            }

            // Picks the first unused "Mod N", counting up from 1: with Mod 1 and Mod 2 present it
            // creates Mod 3, and with only Mod 2 present it reuses Mod 1.
            int modIndex = 1;
            string newModFolder = yourModProjectsPath + "\\Mod " + modIndex;

            string modBasicPath = yourModProjectsPath + "\\Mod ";

            while(Directory.Exists(newModFolder))
            {
                modIndex += 1;

                newModFolder = modBasicPath;
                newModFolder += modIndex;
            }
            
            Directory.CreateDirectory(newModFolder);

            // The placeholder texts include the index and are exactly what
            // SteamWorkshop.CreateItem rejects, so they must be edited before publishing.
            ModInfo modInfo = new ModInfo()
            {
                publishedId = WorkshopBase.undefinedPublishedID,
                title = "new mod title " + modIndex,
                description = "new mod description " + modIndex,
                patchNotes = "new mod patch notes " + modIndex
            };

            var json = JsonConvert.SerializeObject(modInfo, Formatting.Indented);
            File.WriteAllText(newModFolder + "\\modmanifest.json", json);

            int width = 512;
            int height = 512;
            // A new 512x512 RGB texture without mipmaps is encoded as the default preview PNG; its
            // pixels are never written.
            Texture2D image = new Texture2D(width, height, TextureFormat.RGB24, false);
            byte[] imageBytes = ImageConversion.EncodeArrayToPNG(image.GetRawTextureData(), image.graphicsFormat, (uint)width, (uint)height);
            File.WriteAllBytes(newModFolder + "\\modPreviewImage.png", imageBytes);
            File.WriteAllText(newModFolder + "\\README.txt", GenerateReadmeContent());

            // now all mods inside the new one created
            List<ModBase> listmods = modCanvas.ModsList;
            // Each mod part on the canvas gets its own subfolder holding only that part's README,
            // which is why CreateItem discounts a lone README when looking for content.
            for(int i = 0; i < modCanvas.ModsList.Count; i++)
            {
                string readme = listmods[i].GenerateReadmeContent();

                if(!Directory.Exists(newModFolder + listmods[i].GetPartModFolder()))
                    Directory.CreateDirectory(newModFolder + listmods[i].GetPartModFolder());

                File.WriteAllText(newModFolder + listmods[i].GetPartModFolder() + "\\README.txt", readme);
            }

            string folderName = Path.GetFileName(newModFolder);
            // The loader is given the bare folder name, not the full path.
            modLoader.TryToRemoveDisabledModProject(folderName);
        }

        public void CreateModProjectsFolder()
        {
            if(!Directory.Exists(yourModProjectsPath))
            {
                Directory.CreateDirectory(yourModProjectsPath);
            }
        }

        public void OpenHowToMod()
        {
            Application.OpenURL("https://astrea.wiki.gg/wiki/Mods");
        }

        public List<string> GetAllModsProjectsDirectoryPaths()
        {
            // DirectoryInfo.GetDirectories throws DirectoryNotFoundException when the projects
            // root is missing; CreateModProjectsFolder creates it.
            return new DirectoryInfo(yourModProjectsPath).GetDirectories().Select(f => f.FullName).ToList();
        }

        public List<string> GetAllModsProjectsDirectoryPathsOrByLastWriteTime()
        {
            // Newest first, ordered by each project folder's own last write time.
            return new DirectoryInfo(yourModProjectsPath).GetDirectories().OrderByDescending(f=>f.LastWriteTime).Select(f => f.FullName).ToList();
        }

        public string GenerateReadmeContent()
        {
            // Written as the top-level README of every new project, with CRLF line endings.
            return "\r\nHow Mods works:\r\nYou can check out each mod in Astrea Wiki Page: https://astrea.wiki.gg/wiki/Mods\r\n\r\nHow to Publish/Upload your mods:\r\nYou can check Creating mod page: https://astrea.wiki.gg/wiki/Creating_a_Mod\r\nYou can check Publishing mod page: https://astrea.wiki.gg/wiki/Publishing_Mod\r\n";
        }
    }
}
