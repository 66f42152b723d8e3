/*
 * Clearing reward that sets up a ShrineProp with the serialized button event setup, which supplies
 * the shrine's choice buttons.
 */
using UnityEngine;
using Astrea;

[CreateAssetMenu(fileName = "ShrineClearingReward", menuName = "Data/Rewards/ShrineClearingReward", order = 0)]
public class ShrineClearingReward : ClearingReward
{
   [Header("Shrine Clearing Reward")]
   [SerializeField] private ButtonCustomEventSetup buttonCustomEventSetup; 
   protected override void InitializePropPrefab(GameObject rewardPropGameObject)
   {
      rewardPropGameObject.GetComponent<ShrineProp>().Initialize(buttonCustomEventSetup);
   }
}
