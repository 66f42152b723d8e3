/*
 * Clearing reward that loads telescope animation data through Addressables and passes it, along
 * with particles and a sound, to a TelescopeRewardProp.
 */
using Astrea;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Spine.Unity;
using NaughtyAttributes;

[CreateAssetMenu(fileName = "OmenClearingReward", menuName = "Data/Rewards/OmenClearingReward", order = 0)]
public class OmenClearingReward : ClearingReward
{
    private static readonly AGLog<OmenClearingReward> Log = new AGLog<OmenClearingReward>();
    
    [SerializeField, Tooltip("AssetRefFixer will fill this")] 
    public AssetReferenceT<SkeletonDataAsset> TelescopeSkeletonDataAssetInternalRef;
    /// <summary>
    /// Loads via the addressables manager on every read and logs the GUID first; assignments are
    /// ignored.
    /// </summary>
    public SkeletonDataAsset telescopeSkeletonDataAsset
    {
        get
        {   
            Log.Debug($"AnimationData:{this} will load SkeletonDataAsset assetGuid:{TelescopeSkeletonDataAssetInternalRef.AssetGUID}", this);
            return AddressablesAssetReferenceManager.Instance.LoadFromRef(TelescopeSkeletonDataAssetInternalRef);
        }
        set
        {    
        }
    }
    
    [SerializeField] private GameObject telescopeParticlesPrefab;
    [SerializeField] private GalreNia.Variables.GameObjectReference telescopeRewardPropGameObjectReference;
    [SerializeField] private FMODUnity.EventReference telescopeAnimationSFX;

    protected override void InitializePropPrefab(GameObject rewardPropGameObject)
    {
        // Only the first prop is stored in the shared reference; later calls leave an existing
        // value in place, so the reference keeps pointing at that first object.
        if (telescopeRewardPropGameObjectReference.value == null)
        {
            telescopeRewardPropGameObjectReference.value = rewardPropGameObject;
        }
        
        rewardPropGameObject.GetComponent<TelescopeRewardProp>().InitializeTelescope(telescopeSkeletonDataAsset, telescopeParticlesPrefab, telescopeAnimationSFX);
    }
}
