/*
 * Shared coroutine yield objects and blocking Addressables loaders. The WaitFor instances are
 * created once and reused, and WaitForSecondsRandom0_0_25 hands out one of five preset delays.
 * Both loaders first resolve resource locations for the key and type, block with
 * WaitForCompletion, and release the location handle when done. When the lookup fails they return
 * default or null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public static class AGUtils {
	public static WaitForEndOfFrame waitEndOfFrame = new WaitForEndOfFrame();
	public static WaitForSeconds WaitForSeconds0_25f = new WaitForSeconds(0.25f);
	
	public static WaitForSeconds[] WaitForSeconds0_0_25f = {
		new WaitForSeconds(0),
		new WaitForSeconds(0.1f),
		new WaitForSeconds(0.15f),
		new WaitForSeconds(0.2f),
		new WaitForSeconds(0.25f)
	};

	public static WaitForSeconds WaitForSecondsRandom0_0_25() {
		// The int overload of Random.Range excludes its upper bound, giving indices 0 to 4, which
		// are delays from 0 to 0.25 s.
		int index = Random.Range(0, WaitForSeconds0_0_25f.Length);
		return WaitForSeconds0_0_25f[index];
	}


	/**
	 * Load Addressables, don't forget to add the custom AddressableAssetGroup
	 */
	public static TObject LoadAddressablesAssetSync<TObject>(string resKey) {
		Debug.Log($"LoadAddressablesAssetSync resKey:{resKey} START");
		AsyncOperationHandle<IList<UnityEngine.ResourceManagement.ResourceLocations.IResourceLocation>> loadResLocationsHandle =
			Addressables.LoadResourceLocationsAsync(resKey, typeof(TObject));
			loadResLocationsHandle.WaitForCompletion();
			if (loadResLocationsHandle.Status == AsyncOperationStatus.Succeeded) {
				int count = loadResLocationsHandle.Result.Count;
				// No location matched, so the handle is released and default is returned (null for
				// reference types).
				if (count == 0) {
					Addressables.Release<IList<UnityEngine.ResourceManagement.ResourceLocations.IResourceLocation>>(loadResLocationsHandle);
					Debug.Log($"LoadAddressablesAssetSync resKey:{resKey} END");
					return default;
				}

				// Only the first location is checked and loaded. If it comes from the legacy
				// Resources provider, the call throws instead of loading.
				if (loadResLocationsHandle.Result[0].ProviderId == "UnityEngine.ResourceManagement.ResourceProviders.LegacyResourcesProvider") {
					throw new System.Exception("resKey:"+resKey+" is on Resources instead of addressables! Move out of resources or change API to Resources.Load");
				}

				AsyncOperationHandle<TObject> assetScriptableObjectHandle = Addressables.LoadAssetAsync<TObject>(loadResLocationsHandle.Result[0]);
				assetScriptableObjectHandle.WaitForCompletion();
				TObject obj = assetScriptableObjectHandle.Result;
				// Only the locations handle is released here; this method does not release the
				// asset load handle.
				Addressables.Release<IList<UnityEngine.ResourceManagement.ResourceLocations.IResourceLocation>>(loadResLocationsHandle);
				Debug.Log($"LoadAddressablesAssetSync resKey:{resKey} END");
				return obj;	
			}
			else {
				Debug.Log($"LoadAddressablesAssetSync resKey:{resKey} END");
				return default;
			}
		}
	
	public static IList<TObject> LoadAddressablesAssetsSync<TObject>(string resKey) {
		Debug.Log($"LoadAddressablesAssetsSync resKey:{resKey} START");
		AsyncOperationHandle<IList<UnityEngine.ResourceManagement.ResourceLocations.IResourceLocation>> loadResLocationsHandle =
			Addressables.LoadResourceLocationsAsync(resKey, typeof(TObject));
		loadResLocationsHandle.WaitForCompletion();
		if (loadResLocationsHandle.Status == AsyncOperationStatus.Succeeded) {
			
			// Loads by key, not by the resolved locations, so the location lookup only serves as
			// the success check. The null argument means no per-asset callback runs.
			AsyncOperationHandle<IList<TObject>> assetScriptableObjectHandle = Addressables.LoadAssetsAsync<TObject>(resKey, null);
			assetScriptableObjectHandle.WaitForCompletion();
			IList<TObject> list = assetScriptableObjectHandle.Result;
			Addressables.Release<IList<UnityEngine.ResourceManagement.ResourceLocations.IResourceLocation>>(loadResLocationsHandle);
			Debug.Log($"LoadAddressablesAssetsSync resKey:{resKey} END");
			return list;	
		}
		else {
			Debug.Log($"LoadAddressablesAssetsSync resKey:{resKey} END");
			return null;
		}
	}
}
