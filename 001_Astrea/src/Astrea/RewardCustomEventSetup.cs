/*
 * Sets up a reward event scene: it first registers this event's clearing reward with the map
 * handler, with false as the flag, then leaves the rest of the scene to the reward setup.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RewardCustomEventSetup", menuName = "Data/BattleSceneSetups/Events/RewardCustomEventSetup", order = 0)]
    public class RewardCustomEventSetup : CustomEventSetup
    {
        //Battle Setup
        [Header("Battle Setup")]
        [SerializeField] private RewardSetup rewardSetup;
        [SerializeField] private ClearingReward eventClearingReward;
        [SerializeField] private MapHandler mapHandler;

        //Runtime

        public ClearingReward EventClearingReward => eventClearingReward;

        public override void SetupScene()
        {
            // The reward is registered before the reward scene is built.
            mapHandler.SetClearingReward(eventClearingReward, false);
            rewardSetup.SetupScene();
        }
        
    }
}
