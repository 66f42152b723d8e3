/*
 * Looks up a clearing reward asset by name from a serialized list, returning the first match or
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ClearingRewardsList", menuName = "Data/Rewards/ClearingRewards List")]
public class ClearingRewardsList : ScriptableObject
{
    [SerializeField] private List<ClearingReward> clearingRewards = new List<ClearingReward>();
    
    public List<ClearingReward> ClearingRewards => clearingRewards;

    public ClearingReward GetClearingReward(string clearingRewardName)
    {
        // Spaces are stripped only from the input, e.g. "Gold Chest" becomes "goldchest" and
        // matches an asset named GoldChest but not one named Gold Chest.
        string clearingRewardNameProcessed = clearingRewardName.Replace(" ", "").ToLower();
        for (int i = 0; i < clearingRewards.Count; i++)
        {
            if (clearingRewardNameProcessed == clearingRewards[i].name.ToLower())
            {
                return clearingRewards[i];
            }
        }

        return null;
    }
}
