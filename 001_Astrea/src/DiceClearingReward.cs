/*
 * Clearing reward for dice that loads its chest animation data through Addressables and sets up a
 * ChestRewardProp with it.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using NaughtyAttributes;
using Astrea;
using Astrea.RunModifiers;
using DG.Tweening;
using GalreNia.Extensions;
using Spine.Unity;

[CreateAssetMenu(fileName = "DiceClearingReward", menuName = "Data/Rewards/DiceClearingReward", order = 0)]
public class DiceClearingReward : ClearingReward
{
    private static readonly AGLog<DiceClearingReward> Log = new AGLog<DiceClearingReward>();

    [SerializeField, Tooltip("AssetRefFixer will fill this")]
    public AssetReferenceT<SkeletonDataAsset> chestSkeletonDataAssetRef;

    /// <summary>
    /// Each read logs the asset GUID and loads through the addressables manager; the setter ignores
    /// its value.
    /// </summary>
    public SkeletonDataAsset chestSkeletonDataAsset
    {
        get
        {
            Log.Debug(
                $"AnimationData:{this} will load SkeletonDataAsset assetGuid:{chestSkeletonDataAssetRef.AssetGUID}",
                this);
            return AddressablesAssetReferenceManager.Instance.LoadFromRef(chestSkeletonDataAssetRef);
        }
        set { }
    }
    
    [SerializeField] private bool epicDie;
    
    protected override void InitializePropPrefab(GameObject rewardPropGameObject)
    {
        // The corrupted chest flag is left at its default of false, so the chest animates unless
        // rewards animation is disabled.
        rewardPropGameObject.GetComponent<ChestRewardProp>().InitializeChest(chestSkeletonDataAsset, epicDie);

    }
    
    /// <summary>
    /// Replaces the base lookup: only the dice shortage modifier is applied here, not the battle
    /// modifier chain.
    /// </summary>
    protected override Reward[] GetRewards()
    {
        if (RunModifiersManager.Instance.DiceShortageRunModifier != null)
        {
            return RunModifiersManager.Instance.DiceShortageRunModifier.GetBattleModifiedRewards(rewards);
        }

        return rewards;
    }
}
