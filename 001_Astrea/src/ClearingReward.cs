/*
 * Base asset for the rewards granted when a node is cleared. It holds a serialized rewards array
 * and a runtime counter that walks through it. Every read goes through the virtual GetRewards, so
 * subclasses can alter the list. InstantiatePropPrefab takes an object from the pool by prefab
 * name and hands it to the virtual InitializePropPrefab, which subclasses use to set it up.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using Astrea;

[CreateAssetMenu(fileName = "ClearingReward", menuName = "Data/Rewards/ClearingReward", order = 0)]
public class ClearingReward : ScriptableObject
{
    [Header("Rewards")]
    [SerializeField]
    protected Reward[] rewards;

    [SerializeField] private NodeViewData data = null;
    
    [Header("Prefab")]
    [SerializeField] protected bool enableRewardPropPrefab;
    [SerializeField] [ShowIf("enableRewardPropPrefab")] private GameObject rewardPropPrefab;
    
    [SerializeField] private bool dontGoToBattleScene;
    /// <summary>
    /// Not serialized, so it starts at 0 for each loaded instance and is only moved by the methods
    /// below.
    /// </summary>
    [NonSerialized][ShowNonSerializedField] private int rewardsCounter;
    public Reward[] Rewards
    {
        get { return GetRewards(); }
    }

    protected virtual Reward[] GetRewards()
    {
        return rewards;
    }

    public void SetRewards(Reward[] rewards)
    {
        this.rewards = rewards;
    }

    public NodeViewData Data => data;
    public bool DontGoToBattleScene => dontGoToBattleScene;
    public int RewardsCounter => rewardsCounter;

    public void InstantiatePropPrefab()
    {
        if (enableRewardPropPrefab)
        {
            InitializePropPrefab(ReferenceSingleton<PoolHandler>.Instance.GetObject(rewardPropPrefab.name));
        }
    }

    protected virtual void InitializePropPrefab(GameObject rewardPropGameObject)
    {
        
    }

    public void ResetRewardsCounter()
    {
        rewardsCounter = 0;
    }
    
    public bool IsAnyRewardLeft()
    {
        // Returns false only when the counter equals the current reward count, and resets the
        // counter to 0 at that point, e.g. with 3 rewards a counter of 3 gives false and becomes
        // 0.
        if (rewardsCounter == GetRewards().Length)
        {
            rewardsCounter = 0;
            return false;
        }
        else
        {
            return true;
        }
    }

    public bool IsAnyRewardLeftWithoutResettingCounter()
    {
        if (rewardsCounter == GetRewards().Length)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void GetReward()
    {
        GetRewards()[rewardsCounter].GetReward();
    }

    public void IncreaseRewardsCounter()
    {
        rewardsCounter++;
    }

    public void DecreaseRewardsCounter()
    {
        rewardsCounter--;
    }

    public Reward GetNextReward()
    {
        // Returns null once the counter is at or past the last index; GetCurrentReward does the
        // same lookup with no range check.
        if (rewardsCounter > GetRewards().Length - 1)
        {
            return null;
        }
        else
        {
            return GetRewards()[rewardsCounter];
        }
    }

    public Reward GetCurrentReward()
    {
        return GetRewards()[rewardsCounter];
    }

    public Reward GetPreviousReward()
    {
        // Null when the counter is 0, because there is no earlier reward.
        if (rewardsCounter - 1 < 0)
        {
            return null;
        }
        else
        {
            return GetRewards()[rewardsCounter - 1];
        }
    }

}
