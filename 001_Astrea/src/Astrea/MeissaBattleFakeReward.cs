/*
 * Reward that grants nothing itself: claiming it enters the player reward state and raises
 * OnMeissaBattleEnded.
 */
using UnityEngine;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MeissaBattleFakeReward", menuName = "Data/Rewards/MeissaBattleFakeReward", order = 0)]
    public class MeissaBattleFakeReward : Reward
    {
        [Header("Battle Ended Event")]
        [SerializeField] private VoidEvent OnMeissaBattleEnded;

        public override void GetReward()
        {
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            OnMeissaBattleEnded.Raise();
        }
    }
}
