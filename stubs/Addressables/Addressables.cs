// Stand-in for Addressables (UnityEngine.AddressableAssets): assets come from what the start or a test registers under a key; scenes load through the engine stand-in's SceneManager.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        static readonly Dictionary<string, List<object>> assets = new Dictionary<string, List<object>>();

        static Addressables() => EngineLoop.Resetting += assets.Clear;

        sealed class Location : IResourceLocation
        {
            public string PrimaryKey { get; set; }
            public string ProviderId => "UnityEngine.ResourceManagement.ResourceProviders.BundledAssetProvider";
            public Type ResourceType { get; set; }
            public object Asset;
        }

        // Content for the start or a test: the asset answers loads of this key (an address, a label or an AssetReference's GUID).
        public static void Register(object key, object asset)
        {
            string name = key.ToString();
            if (!assets.TryGetValue(name, out List<object> list)) assets[name] = list = new List<object>();
            list.Add(asset);
        }

        static IEnumerable<T> Find<T>(object key)
            => assets.TryGetValue(key.ToString(), out List<object> list) ? list.OfType<T>() : Enumerable.Empty<T>();

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single)
        {
            string sceneName = key.ToString();
            AsyncOperation load = SceneManager.LoadSceneAsync(sceneName, loadMode);
            AsyncOperationHandle<SceneInstance> handle = AsyncOperationHandle<SceneInstance>.Pending(SceneManager.ProcessPendingLoads);
            load.completed += _ => handle.Finish(new SceneInstance { Scene = SceneManager.GetSceneByName(sceneName) }, AsyncOperationStatus.Succeeded);
            return handle;
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            if (key is Location location)
                return AsyncOperationHandle<TObject>.Done((TObject)location.Asset, AsyncOperationStatus.Succeeded);
            List<TObject> found = Find<TObject>(key).ToList();
            if (found.Count == 0)
            {
                Debug.LogError($"Addressables: no asset registered under key '{key}' as {typeof(TObject).Name}");
                return AsyncOperationHandle<TObject>.Done(default, AsyncOperationStatus.Failed);
            }
            return AsyncOperationHandle<TObject>.Done(found[0], AsyncOperationStatus.Succeeded);
        }

        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback)
        {
            List<TObject> found = Find<TObject>(key).ToList();
            if (callback != null) foreach (TObject asset in found) callback(asset);
            return AsyncOperationHandle<IList<TObject>>.Done(found, AsyncOperationStatus.Succeeded);
        }

        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key, Type type = null)
        {
            IList<IResourceLocation> locations = Find<object>(key)
                .Where(a => type == null || type.IsInstanceOfType(a))
                .Select(a => (IResourceLocation)new Location { PrimaryKey = key.ToString(), ResourceType = a.GetType(), Asset = a })
                .ToList();
            return AsyncOperationHandle<IList<IResourceLocation>>.Done(locations, AsyncOperationStatus.Succeeded);
        }

        /// <summary>
        /// Release does nothing in this stub, whereas in Addressables it lowers the handle's
        /// reference count and can unload the asset once nothing else holds it.
        /// </summary>
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }
    }

    [Serializable]
    public class AssetReference
    {
        [SerializeField] string m_AssetGUID;

        public AssetReference(string guid)
        {
            m_AssetGUID = guid;
        }

        public string AssetGUID => m_AssetGUID;

        /// <summary>
        /// ReleaseAsset does nothing in this stub, whereas in Addressables it releases the asset
        /// that this reference loaded.
        /// </summary>
        public void ReleaseAsset() { }
    }

    [Serializable]
    public class AssetReferenceT<TObject> : AssetReference where TObject : Object
    {
        public AssetReferenceT(string guid) : base(guid) { }

        public AsyncOperationHandle<TObject> LoadAssetAsync() => Addressables.LoadAssetAsync<TObject>(AssetGUID);
    }
}
