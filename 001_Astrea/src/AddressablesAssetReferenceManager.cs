/*
 * Caches Spine skeleton data loaded through Addressables, keyed by asset GUID, and empties the
 * cache whenever a scene loads. LoadFromRef returns the cached asset for a GUID it has already
 * seen. Otherwise it blocks until the load finishes and records both the reference and the result.
 * On each sceneLoaded event, unused assets are unloaded, every recorded reference is released and
 * both maps are cleared, so later calls load the asset again.
 */
using System.Collections.Generic;
using AG;
using Spine.Unity;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;

public class AddressablesAssetReferenceManager : AGSingletonMonoBehaviour<AddressablesAssetReferenceManager>
{
    
    /// <summary>
    /// Shares its GUID keys with m_SkeletonDataAssets; both maps are filled and cleared together.
    /// </summary>
    Dictionary<string, AssetReferenceT<SkeletonDataAsset>> m_SkeletonDataAssetsRefs = new Dictionary<string, AssetReferenceT<SkeletonDataAsset>>();
    Dictionary<string, SkeletonDataAsset> m_SkeletonDataAssets = new Dictionary<string, SkeletonDataAsset>();
    
    static readonly AGLog<AddressablesAssetReferenceManager> Log = new AGLog<AddressablesAssetReferenceManager>();

    protected override void SingletonAwake()
    {
        base.SingletonAwake();
        // The handler stays subscribed for the singleton's lifetime.
        SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
        
        Log.Debug($"zzz Init");
    }

    void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        Log.Debug($"zzz scene:{scene.name} loadSceneMode:{loadSceneMode}");
        
        Resources.UnloadUnusedAssets();
        
        foreach (var pair in m_SkeletonDataAssetsRefs)
        {
            pair.Value.ReleaseAsset();
        }
        
        m_SkeletonDataAssetsRefs.Clear();
        m_SkeletonDataAssets.Clear();
    }
    
    public SkeletonDataAsset LoadFromRef(AssetReferenceT<SkeletonDataAsset> skeletonDataAssetRef)
    {
        // A cache hit skips loading, so each GUID is loaded at most once per scene.
        if (m_SkeletonDataAssets.TryGetValue(skeletonDataAssetRef.AssetGUID, out SkeletonDataAsset skeletonDataAsset))
            return skeletonDataAsset;

        AsyncOperationHandle<SkeletonDataAsset> handle = skeletonDataAssetRef.LoadAssetAsync();
        // WaitForCompletion blocks the caller until the asset is available.
        handle.WaitForCompletion();
        m_SkeletonDataAssetsRefs[skeletonDataAssetRef.AssetGUID] = skeletonDataAssetRef;
        m_SkeletonDataAssets[skeletonDataAssetRef.AssetGUID] = handle.Result;
        return handle.Result;
    }
}
