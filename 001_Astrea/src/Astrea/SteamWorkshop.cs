/*
 * Implements the workshop operations on the Steamworks UGC API. Each string id is parsed into a
 * published file id, and each mod's metadata is read from a modmanifest.json beside its content.
 * Publishing takes two phases: CreateItem checks the local folder and starts an asynchronous
 * create, then OnCreateItemResult writes the new id into the manifest and submits the content
 * through UpdateItem. Installing the mod loader works the same way: InstallModLoader checks the
 * workshop agreement, and OnWorkshopEULAResult subscribes, downloads and prepares the loader
 * files. currentModFolderPath carries the folder between these calls, and GetTotalSubscribedItems
 * refills modsIDsList before any method reads it.
 */
using System.Collections.Generic;
using System.IO;
using Steamworks;
using System;
using System.Linq;
using GalreNia.Events;
using Newtonsoft.Json;
using UnityEngine;

namespace Astrea
{
    public class SteamWorkshop : WorkshopBase
    {
        const string astreaWorkshopPath = "https://steamcommunity.com/app/YOUR_STEAM_APP_ID/workshop/";
        const string eulaAgreementPath = "https://steamcommunity.com/workshop/workshoplegalagreement/";
        /// <summary>
        /// Initialize replaces this with the loader item's full page address, and OpenModLoader
        /// opens whatever value it holds then.
        /// </summary>
        string astreaModLoaderPath = "https://steamcommunity.com/sharedfiles/filedetails/?id=";
        
        /// <summary>
        /// Each CallResult is kept in a field so it stays referenced until Steam dispatches its
        /// result; a new request of the same kind replaces the stored one.
        /// </summary>
        private CallResult<CreateItemResult_t> OnCreateItemResultCallResult;
        private CallResult<WorkshopEULAStatus_t> OnWorkshopEULAResultCallResult;
        /// <summary>
        /// Raised once the agreement is accepted and the loader item has been subscribed and its
        /// files prepared.
        /// </summary>
        private VoidEvent OnEnterCompleteModInstallationPanelEvent;

        public SteamWorkshop(VoidEvent OnEnterCompleteModInstallationPanelEvent)
        {
            this.OnEnterCompleteModInstallationPanelEvent = OnEnterCompleteModInstallationPanelEvent;
        }

        /// <summary>
        /// On top of the base setup, starts modsIDsList empty. When Steam is initialized and the
        /// loader item counts as subscribed, it also asks the loader to create its BepInEx files.
        /// </summary>
        public override void Initialize(ModCanvas modCanvas, ModLoaderMod modLoader)
        {
            base.Initialize(modCanvas, modLoader);

            OnEnterCompleteModInstallationPanelEvent = OnEnterCompleteModInstallationPanelEvent;
            astreaModLoaderPath = "https://steamcommunity.com/sharedfiles/filedetails/?id=3170194409";

            yourModProjectsPath = Application.persistentDataPath + folderPathYourMods;
            modsIDsList = new List<string>();

            if(SteamManager.Initialized)
            {
                if(IsItemSubscribed("3170194409"))
                {
                    modLoader.CreateBepInExFiles();
                }
            }
        }

        public override bool IsItemInstalled(string id)
        {
            // Convert.ToUInt64 throws on a non-numeric id, and this happens before the Steam check
            // runs.
            PublishedFileId_t m_PublishedFileId = new PublishedFileId_t(Convert.ToUInt64(id));

            if(!SteamManager.Initialized)
                return false;

            uint state = GetItemState(m_PublishedFileId);
            // The state must equal exactly the subscribed and installed flags combined, so any
            // extra flag set alongside them makes the result false.
            return state == (uint)(EItemState.k_EItemStateSubscribed | EItemState.k_EItemStateInstalled);
        }

        public override bool IsItemSubscribed(string id)
        {
            PublishedFileId_t m_PublishedFileId = new PublishedFileId_t(Convert.ToUInt64(id));

            uint state = GetItemState(m_PublishedFileId);
            
            // Any nonzero state counts, so an item with only the installed or downloading flag set
            // is also reported as subscribed.
            return state != 0;
        }

        public override void DownloadItem(string id)
        {
            // Only subscribed items are downloaded; the true argument asks Steam for high
            // priority, and the download continues after this returns.
            if(SteamManager.Initialized && IsItemSubscribed(id))
                SteamUGC.DownloadItem(new PublishedFileId_t(Convert.ToUInt64(id)), true);
        }

        public override void SubscribeItem(string id)
        {
            // The subscription completes on Steam's side; nothing here waits for its result.
            SteamUGC.SubscribeItem(new PublishedFileId_t(Convert.ToUInt64(id)));
        }

        public override int GetTotalSubscribedItems()
        {
            // Steam fills at most 1000 ids into this fixed buffer and returns how many it wrote;
            // only those entries are copied into the shared list after it is cleared.
            PublishedFileId_t[] publishedFileIDs = new PublishedFileId_t[1000];
            int entries = (int)SteamUGC.GetSubscribedItems(publishedFileIDs, 1000);

            modsIDsList.Clear();

            for(int i = 0; i < entries; i++)
            {
                modsIDsList.Add(publishedFileIDs[i].m_PublishedFileId.ToString());
            }

            return entries;
        }

        public override List<string> GetAllSubscribedModsIDs()
        {
            GetTotalSubscribedItems();
            // Returns the shared list itself, so a later refresh clears and refills the same list
            // the caller holds.
            return modsIDsList;
        }

        public override List<ModFolderInfo> GetAllModsInstalledFolderInfo(List<string> ignoreIdsList = null)
        {
            GetTotalSubscribedItems();

            List<ModFolderInfo> modFolderInfoList = new List<ModFolderInfo>();

            for (int i = 0; i < modsIDsList.Count; i++)
            {
                string modId = modsIDsList[i];
                if (ignoreIdsList != null && ignoreIdsList.Contains(modId))
                    continue;

                // The install folder is requested with a 100-character buffer. An item whose
                // folder has no modmanifest.json is left out of the result.
                SteamUGC.GetItemInstallInfo(new PublishedFileId_t(Convert.ToUInt64(modId)), out ulong sizeOnDisk, out string folderPath, 100, out uint punTimeStamp);

                string modmanifestFilePath = folderPath + "\\modmanifest.json";
                if(File.Exists(modmanifestFilePath))
                {
                    ModFolderInfo folderModInfo = new ModFolderInfo();
                    folderModInfo.folderPath = folderPath;

                    using (StreamReader reader = new StreamReader(modmanifestFilePath))
                    {
                        var content = reader.ReadToEnd();
                        folderModInfo.modInfo = JsonConvert.DeserializeObject<ModInfo>(content);
                    }

                    modFolderInfoList.Add(folderModInfo);
                }
            }

            return modFolderInfoList;
        }

        public override ModFolderInfo GetModLoaderInstalledFolderInfo()
        {
            // The loader is itself a workshop item, so its folder is looked up like any other mod.
            return GetModFolderInfo("3170194409");
        }

        /// <summary>
        /// Returns null when the manifest file is missing. An empty manifest instead gives a
        /// ModFolderInfo with a null modInfo, so callers must handle both cases.
        /// </summary>
        public override ModFolderInfo GetModFolderInfo(string id)
        {
            SteamUGC.GetItemInstallInfo(new PublishedFileId_t(Convert.ToUInt64(id)), out ulong sizeOnDisk, out string folderPath, 100, out uint punTimeStamp);

            string modmanifestFilePath = folderPath + "\\modmanifest.json";
            if(!File.Exists(modmanifestFilePath))
            {
                return null;
            }

            string dataJson = "";
            using (StreamReader reader = new StreamReader(modmanifestFilePath))
            {
                dataJson = reader.ReadToEnd();
            }

            ModInfo modInfo = null;
            if(dataJson != "")
            {
                modInfo = JsonConvert.DeserializeObject<ModInfo>(dataJson);
            }

            return new ModFolderInfo()
            {
                folderPath = folderPath,
                modInfo = modInfo,
            };
        }

        /// <summary>
        /// Relies on currentModFolderPath being set by an earlier CreateItem or UpdateMod, because
        /// the manifest and the content are read from that folder.
        /// </summary>
        public override void UpdateItem(string id)
        {
            UpdateItem(id, false);
        }
        
        /// <summary>
        /// Builds one Steam update for the item from the project in currentModFolderPath. Title,
        /// description and patch notes come from its manifest.
        /// </summary>
        private void UpdateItem(string id, bool isCreating)
        {
            PublishedFileId_t m_PublishedFileId = new PublishedFileId_t(Convert.ToUInt64(id));
            UGCUpdateHandle_t m_pUGCUpdateHandle = SteamUGC.StartItemUpdate(SteamManager.Instance.AppID, m_PublishedFileId);

            ModInfo modInfo = new ModInfo();
            modInfo.publishedId = "0";
            using (StreamReader reader = new StreamReader(currentModFolderPath + "\\modmanifest.json"))
            {
                modInfo = JsonConvert.DeserializeObject<ModInfo>(reader.ReadToEnd());
            }

            // Nothing is submitted while the manifest still holds the unpublished id, which is why
            // OnCreateItemResult writes the new id first. The handle targets the id argument,
            // while this check reads the manifest's own id.
            if(modInfo.publishedId != "0")
            {
                SteamUGC.SetItemTitle(m_pUGCUpdateHandle, modInfo.title);
                SteamUGC.SetItemDescription(m_pUGCUpdateHandle, modInfo.description);
                SteamUGC.SetItemUpdateLanguage(m_pUGCUpdateHandle, "english");
                // Visibility is set to public only on the first upload; later updates leave it
                // unchanged.
                if(isCreating)
                {
                    SteamUGC.SetItemVisibility(m_pUGCUpdateHandle, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic);
                }

                // The whole project folder is uploaded as content, and its modPreviewImage.png as
                // the preview; both paths are made absolute.
                SteamUGC.SetItemContent(m_pUGCUpdateHandle, Path.GetFullPath(currentModFolderPath));
                SteamUGC.SetItemPreview(m_pUGCUpdateHandle, Path.GetFullPath(currentModFolderPath + "\\modPreviewImage.png"));

                // patchNotes becomes the change note. The submission is only logged, not awaited,
                // so its outcome never reaches callers.
                SteamAPICall_t m_pUpdateItemResult = SteamUGC.SubmitItemUpdate(m_pUGCUpdateHandle, modInfo.patchNotes);

                Debug.Log("Submitted Item: " + m_pUpdateItemResult.ToString());
            }
        }

        public override void InstallModLoader()
        {
            // Asks Steam whether the user accepted the workshop agreement. OnWorkshopEULAResult
            // then either installs the loader or opens the agreement page.
            SteamAPICall_t handle = SteamUGC.GetWorkshopEULAStatus();

            OnWorkshopEULAResultCallResult = CallResult<WorkshopEULAStatus_t>.Create(OnWorkshopEULAResult);
            OnWorkshopEULAResultCallResult.Set(handle);
        }

        public override void InitializeModLoader()
        {
            // Same loader check as in Initialize, here without the SteamManager.Initialized
            // condition.
            if(IsItemSubscribed("3170194409"))
            {
                modLoader.CreateBepInExFiles();
            }
        }

        public override bool IsModLoaderInstalled()
        {
            // True only when the loader item's state is exactly subscribed plus installed, per
            // IsItemInstalled.
            return IsItemInstalled("3170194409");
        }

        private uint GetItemState(PublishedFileId_t m_PublishedFileId)
        {
            return SteamUGC.GetItemState(m_PublishedFileId);
        }

        /// <summary>
        /// Runs when the create request started by CreateItem finishes, and reads the same
        /// currentModFolderPath that CreateItem set.
        /// </summary>
        private void OnCreateItemResult(CreateItemResult_t pCallback, bool bIOFailure)
        {
            Debug.Log("[" + 3403 + " - CreateItemResult] - " + pCallback.m_eResult + " -- " + pCallback.m_nPublishedFileId + " -- " + pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement);

            if(pCallback.m_eResult == EResult.k_EResultOK)
            {
                PublishedFileId_t itemId = pCallback.m_nPublishedFileId;
                // The item already exists on Steam here, so its id is still saved and uploaded;
                // the user is sent to the agreement page as well.
                if (pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement)
                {
                    OpenAgreementPage();
                }

                string dataJson = "";
                using (StreamReader reader = new StreamReader(currentModFolderPath + "\\modmanifest.json"))
                {
                    dataJson = reader.ReadToEnd();
                }

                // Order matters: the new id is saved to the manifest before UpdateItem, because
                // UpdateItem rereads the manifest and submits nothing while it holds the
                // unpublished id.
                if(dataJson != "")
                {
                    ModInfo modInfo = JsonConvert.DeserializeObject<ModInfo>(dataJson);
                    modInfo.publishedId = itemId.m_PublishedFileId.ToString();
                    
                    var jsonToSave = JsonConvert.SerializeObject(modInfo, Formatting.Indented);
                    File.WriteAllText(currentModFolderPath + "\\modmanifest.json", jsonToSave);
                    
                    // true makes this first upload public.
                    UpdateItem(modInfo.publishedId, true);

                    // The creator is then subscribed and a download started. The project is
                    // cleared from the loader's disabled list under its published id, and the
                    // canvas selects it by folder name.
                    SubscribeItem(modInfo.publishedId);
                    DownloadItem(modInfo.publishedId);

                    modLoader.TryToRemoveDisabledPublishedMod(modInfo.publishedId);

                    string folderName = Path.GetFileName(currentModFolderPath);
                    modCanvas.SelectMod(folderName);
                }
            }
            else
            {
                // Any non-OK result is logged and the agreement page is opened.
                Debug.Log("Error trying to create a new item on Steam Workshop: " + pCallback.m_eResult);
                OpenAgreementPage();
            }
        }

        /// <summary>
        /// Checks the project before asking Steam for a new item. Each failed check shows a warning
        /// panel on the canvas and returns without contacting Steam.
        /// </summary>
        public override void CreateItem(string modFolderPath)
        {
            currentModFolderPath = modFolderPath;

            // Check if all mod folders configured
            bool foundOutValidModFile = false;
            List<ModBase> listmods = modCanvas.ModsList;
            for(int i = 0; i < modCanvas.ModsList.Count; i++)
            {
                // Only top-level files count. With a README.txt present a part folder needs at
                // least 2 files, and without one at least 1; for example, a part holding only its
                // README is not enough.
                string modFolder = currentModFolderPath + listmods[i].GetPartModFolder();
                if(Directory.Exists(modFolder))
                {
                    int minFilesWithoutReadme = 0;
                    if(File.Exists(modFolder + "\\README.txt"))
                    {
                        minFilesWithoutReadme = 1;
                    }

                    if(Directory.GetFiles(modFolder).Length > minFilesWithoutReadme)
                    {
                        foundOutValidModFile = true;
                        // One filled part is enough to pass.
                        break;
                    }
                }
            }

            if(!foundOutValidModFile)
            {
                modCanvas.ShowWarningPanelModFolders();
                return;
            }

            // Check if modmanifest.json file is ok
            string modmanifestFilePath = currentModFolderPath + "\\modmanifest.json";
            if(!File.Exists(modmanifestFilePath))
            {
                modCanvas.ShowWarningPanelManifest();
                return;
            }

            using (StreamReader reader = new StreamReader(modmanifestFilePath))
            {
                var content = reader.ReadToEnd();
                if(content != "")
                {
                    ModInfo modInfo = JsonConvert.DeserializeObject<ModInfo>(content);

                    // Rejects manifests that still carry the placeholder text
                    // CreateNewLocalModFolder writes, such as the title "new mod title 3".
                    if(modInfo.title.Contains("new mod title") || modInfo.description.Contains("new mod description") || modInfo.patchNotes.Contains("new mod patch notes"))
                    {
                        modCanvas.ShowWarningPanelManifest();
                        return;
                    }
                }
                else
                {
                    modCanvas.ShowWarningPanelManifest();
                    return;
                }
            }

            // Requests a community item for the running app. The result arrives later in
            // OnCreateItemResult.
            SteamAPICall_t m_pCreateItemResult = SteamUGC.CreateItem(SteamUtils.GetAppID(), EWorkshopFileType.k_EWorkshopFileTypeCommunity);
            OnCreateItemResultCallResult = CallResult<CreateItemResult_t>.Create(new CallResult<CreateItemResult_t>.APIDispatchDelegate(OnCreateItemResult));
            OnCreateItemResultCallResult.Set(m_pCreateItemResult);
            
            Debug.Log("SteamUGC.CreateItem(" + SteamUtils.GetAppID() + ", " + EWorkshopFileType.k_EWorkshopFileTypeCommunity);
        }

        private void OnWorkshopEULAResult(WorkshopEULAStatus_t pCallback, bool bIOFailure)
        {
            Debug.Log("[" + 3420 + " - WorkshopEULAStatus] - " + pCallback.m_eResult + " -- " + pCallback.m_nAppID + " -- " + pCallback.m_unVersion + " -- " + pCallback.m_rtAction + " -- " + pCallback.m_bAccepted + " -- " + pCallback.m_bNeedsAction);

            // On acceptance the loader item is subscribed, downloaded and given its BepInEx files,
            // and the completion event is raised; otherwise the user is sent to the agreement
            // page.
            if (pCallback.m_bAccepted)
            {
                SubscribeItem("3170194409");
                DownloadItem("3170194409");

                modLoader.CreateBepInExFiles();

                OnEnterCompleteModInstallationPanelEvent.Raise();
            }
            else
            {
                OpenAgreementPage();
            }
        }

        public override void OpenModBrowser()
        {
            // Uses the Steam overlay when Steam is initialized and the system browser otherwise;
            // OpenAgreementPage, OpenModLoader and OpenMod do the same.
            if(SteamManager.Initialized)
            {
                SteamFriends.ActivateGameOverlayToWebPage(astreaWorkshopPath);
            }
            else
            {
                Application.OpenURL(astreaWorkshopPath);
            }
        }

        public override void OpenAgreementPage()
        {
            if(SteamManager.Initialized)
            {
                SteamFriends.ActivateGameOverlayToWebPage(eulaAgreementPath);
            }
            else
            {
                Application.OpenURL(eulaAgreementPath);
            }
        }

        public override void OpenModLoader()
        {
            if(SteamManager.Initialized)
            {
                SteamFriends.ActivateGameOverlayToWebPage(astreaModLoaderPath);
            }
            else
            {
                Application.OpenURL(astreaModLoaderPath);
            }
        }

        /// <summary>
        /// Returns false without contacting Steam when the manifest still holds the unpublished id.
        /// Otherwise it submits an update and returns true whatever the upload's outcome.
        /// </summary>
        public override bool UpdateMod(string localModFolder)
        {
            currentModFolderPath = localModFolder;

            ModInfo modInfo;
            using (StreamReader reader = new StreamReader(currentModFolderPath + "\\modmanifest.json"))
            {
                modInfo = JsonConvert.DeserializeObject<ModInfo>(reader.ReadToEnd());
            }
            
            if(modInfo.publishedId == "0")
            {
                return false;
            }
            
            UpdateItem(modInfo.publishedId);

            // Asks Steam to fetch the item when its state is not exactly subscribed plus
            // installed; DownloadItem still skips items that are not subscribed.
            if(!IsItemInstalled(modInfo.publishedId))
            {
                DownloadItem(modInfo.publishedId);
            }

            return true;
        }

        public override void OpenMod(string id)
        {
            string url = "https://steamcommunity.com/sharedfiles/filedetails/?id=" + id;
            if(SteamManager.Initialized)
            {
                SteamFriends.ActivateGameOverlayToWebPage(url);
            }
            else
            {
                Application.OpenURL(url);
            }
        }

        /// <summary>
        /// Returns the unpublished id when the manifest is missing, or when any exception occurs
        /// while reading or parsing it.
        /// </summary>
        public override string GetPublishedIdByLocalPath(string path)
        {
            string modmanifestFilePath = path + "\\modmanifest.json";
            if(!File.Exists(modmanifestFilePath))
            {
                return "0";
            }

            try
            {
                using (StreamReader reader = new StreamReader(modmanifestFilePath))
                {
                    var content = reader.ReadToEnd();
        
                    ModInfo modInfo = JsonConvert.DeserializeObject<ModInfo>(content);
                    
                    return modInfo.publishedId;
                }
            }
            catch
            {
                Debug.Log("Was not possible to open steam mod link.");
            }
            
            return "0";        
        }

        public override void OpenModLocalFolder(string localModFolder)
        {
            // The path goes straight to Process.Start, leaving it to the operating system how the
            // folder is opened.
            System.Diagnostics.Process.Start(localModFolder);
        }

        /// <summary>
        /// Installed subscribed mods with a manifest come first, then every local project folder.
        /// The ignore list filters only subscribed ids, and the projects root must exist or
        /// GetDirectories throws.
        /// </summary>
        public override List<string> GetAllModsDirectoryPaths(List<string> ignoreIdsList = null)
        {
            List<string> addAll = new List<string>();
            List<string> allSubscribed = GetAllModsInstalledFolderInfo(ignoreIdsList).Select(f => f.folderPath).ToList();

            addAll.AddRange(allSubscribed);
            addAll.AddRange(new DirectoryInfo(yourModProjectsPath).GetDirectories().Select(f => f.FullName).ToList());

            return addAll;
        }
    }
}
