/*
 * Reef ruins star shard option. It starts the star shards animation on the shared reef ruins
 * setup, then lets the base set the clearing reward.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ReefRuinsGoldRewardEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/ReefRuinsGoldRewardEventAction")]
    public class ReefRuinsGoldRewardEventAction : RewardEventAction
    {
        [Header("Reef Ruins Gold Reward")]
        [SerializeField]
        ReefRuinsButtonCustomEventSetup reefRuinsButtonCustomEventSetup;

        public override void ExecuteAction(EventButton eventButton)
        {
            reefRuinsButtonCustomEventSetup.ChangeSkeletonAnimationStarShards(eventButton);
            base.ExecuteAction(eventButton);
        }
    }
}
