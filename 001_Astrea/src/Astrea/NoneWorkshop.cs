/*
 * A workshop backend that does nothing: every query reports no items, installs or subscriptions,
 * and every action returns at once without side effects. Initialize is not overridden, so the base
 * class still stores the canvas and loader and builds the projects path.
 */
using System.Collections.Generic;

namespace Astrea
{
    public class NoneWorkshop : WorkshopBase
    {
        public override bool IsItemInstalled(string id)
        {
            return false;
        }

        public override bool IsItemSubscribed(string id)
        {
            return false;
        }

        public override void DownloadItem(string id)
        {
            
        }

        public override void SubscribeItem(string id)
        {
            
        }

        public override int GetTotalSubscribedItems()
        {
            return 0;
        }

        public override List<string> GetAllSubscribedModsIDs()
        {
            return new List<string>();
        }

        public override List<ModFolderInfo> GetAllModsInstalledFolderInfo(List<string> ignoreIdsList = null)
        {
            return new List<ModFolderInfo>();
        }

        public override ModFolderInfo GetModLoaderInstalledFolderInfo()
        {
            // Returns an empty object rather than null, unlike SteamWorkshop.GetModFolderInfo, so
            // callers get a ModFolderInfo whose modInfo and folderPath are both null.
            return new ModFolderInfo();
        }

        public override ModFolderInfo GetModFolderInfo(string id)
        {
            return new ModFolderInfo();
        }

        public override void UpdateItem(string id)
        {
            
        }

        public override void CreateItem(string modFolderPath)
        {

        }

        public override void InstallModLoader()
        {

        }

        public override bool IsModLoaderInstalled()
        {
            return false;
        }
        
        public override void InitializeModLoader()
        {
            
        }

        public override void OpenModLoader()
        {
            
        }

        public override void OpenModBrowser()
        {
            
        }

        public override void OpenAgreementPage()
        {
            
        }

        /// <summary>
        /// Replaces the base scaffolding with an empty body, so this backend creates no local mod
        /// folder.
        /// </summary>
        public override void CreateNewLocalModFolder()
        {
            
        }
        
        /// <summary>
        /// Same value as WorkshopBase.undefinedPublishedID, so every path reads as unpublished.
        /// </summary>
        public override string GetPublishedIdByLocalPath(string path)
        {
            return "0";
        }

        /// <summary>
        /// False means nothing was updated, the same result SteamWorkshop returns for an
        /// unpublished manifest.
        /// </summary>
        public override bool UpdateMod(string localModFolder)
        {
            return false;
        }

        public override void OpenMod(string id)
        {
            
        }

        public override void OpenModLocalFolder(string localModFolder)
        {
            
        }

        public override List<string> GetAllModsDirectoryPaths(List<string> ignoreIdsList = null)
        {
            return new List<string>();
        }
    }
}
