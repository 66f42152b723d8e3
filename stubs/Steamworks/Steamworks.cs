// Stand-in for Steamworks.NET (namespace Steamworks): Steam is not running, so every call answers as Steam does then (false, invalid handles, empty results) and no call result ever arrives.
using System;

namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init() => false;
    }

    /// <summary>
    /// Steamworks.NET's EResult has many more codes; the three kept here have the library's values.
    /// </summary>
    public enum EResult { k_EResultNone = 0, k_EResultOK = 1, k_EResultFail = 2 }

    /// <summary>
    /// Steamworks.NET also has the LegacyItem, NeedsUpdate, Downloading and DownloadPending flags
    /// (2, 8, 16 and 32); the flags kept here have the library's values.
    /// </summary>
    [Flags]
    public enum EItemState : uint { k_EItemStateNone = 0, k_EItemStateSubscribed = 1, k_EItemStateInstalled = 4 }

    public enum ERemoteStoragePublishedFileVisibility { k_ERemoteStoragePublishedFileVisibilityPublic = 0 }

    public enum EWorkshopFileType { k_EWorkshopFileTypeCommunity = 0 }

    /// <summary>
    /// Steamworks.NET gives its handle structs ==, != and casts to and from their number; these
    /// four have only the field, constructor and ToString, so two of them are compared through
    /// their fields.
    /// </summary>
    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public override string ToString() => m_AppId.ToString();
    }

    public struct PublishedFileId_t
    {
        public ulong m_PublishedFileId;
        public PublishedFileId_t(ulong value) { m_PublishedFileId = value; }
        public override string ToString() => m_PublishedFileId.ToString();
    }

    public struct UGCUpdateHandle_t
    {
        public ulong m_UGCUpdateHandle;
        public UGCUpdateHandle_t(ulong value) { m_UGCUpdateHandle = value; }
        public override string ToString() => m_UGCUpdateHandle.ToString();
    }

    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
        public override string ToString() => m_SteamAPICall.ToString();
    }

    public struct CreateItemResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
        public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
    }

    public struct WorkshopEULAStatus_t
    {
        public EResult m_eResult;
        public AppId_t m_nAppID;
        public uint m_unVersion;
        public uint m_rtAction;
        public bool m_bAccepted;
        public bool m_bNeedsAction;
    }

    // Without Steam no call completes, so the handler is kept but never called.
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate func;

        public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T> { func = func };

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) this.func = func;
        }
    }

    public static class SteamUserStats
    {
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            return false;
        }

        public static bool SetAchievement(string pchName) => false;
        public static bool ClearAchievement(string pchName) => false;
        public static bool StoreStats() => false;
        public static bool ResetAllStats(bool bAchievementsToo) => false;
    }

    public static class SteamFriends
    {
        public static void ActivateGameOverlayToWebPage(string pchURL) { }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() => new AppId_t(0);
        public static bool IsSteamRunningOnSteamDeck() => false;
    }

    public static class SteamUGC
    {
        static readonly UGCUpdateHandle_t InvalidUpdateHandle = new UGCUpdateHandle_t(ulong.MaxValue);

        public static bool DownloadItem(PublishedFileId_t nPublishedFileID, bool bHighPriority) => false;
        public static SteamAPICall_t SubscribeItem(PublishedFileId_t nPublishedFileID) => default;
        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries) => 0;

        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
        {
            punSizeOnDisk = 0;
            pchFolder = string.Empty;
            punTimeStamp = 0;
            return false;
        }

        public static uint GetItemState(PublishedFileId_t nPublishedFileID) => 0;
        public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID) => InvalidUpdateHandle;
        public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) => false;
        public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) => false;
        public static bool SetItemUpdateLanguage(UGCUpdateHandle_t handle, string pchLanguage) => false;
        public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) => false;
        public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) => false;
        public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) => false;
        public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote) => default;
        public static SteamAPICall_t GetWorkshopEULAStatus() => default;
        public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType) => default;
    }
}
