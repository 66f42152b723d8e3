/*
 * Base asset for rewards: subclasses implement GetReward, and RewardName always goes through the
 * overridable GetRewardName.
 */
using UnityEngine;

namespace Astrea
{
    public abstract class Reward : ScriptableObject
    {
        [Header("Reward")]
        [SerializeField] protected string rewardName;

        public abstract                void GetReward();

        public string       RewardName => GetRewardName();

        public virtual string GetRewardName()
        {
            return rewardName;
        }
    }
}
