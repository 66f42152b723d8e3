/*
 * Shrine reward location whose reward follows an order of checks: the heart-modification
 * modifier's broken-shrine reward comes first. Next comes this asset's own broken-shrine reward,
 * when its anomaly level is active.
 */
using Astrea.RunModifiers;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShrineRewardLocation", menuName = "Data/Map/Shrine Reward Location")]
    public class ShrineRewardLocation : RewardLocation
    {
        [SerializeField, Header("Anomaly Level")] DifficultyLevel anomalyLevel;
        [SerializeField] private ClearingReward brokenShrineClearingReward;
        /// <summary>
        /// The inherited GetNodeData calls this override, and none of the base-class modifier
        /// branches apply here.
        /// </summary>
        public override ClearingReward GetClearingReward()
        {
            if (RunModifiersManager.Instance.HeartModificationRunModifier != null)
                return RunModifiersManager.Instance.HeartModificationRunModifier.BrokenShrineClearingReward;
            if (anomalyLevel.IsBrokenShrinesDifficultyLevelActive())
                return brokenShrineClearingReward;
            return clearingReward;
        }
    }
}
