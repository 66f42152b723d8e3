/*
 * Full heart recovery as a coroutine. It waits 0.5 seconds, enters the reward state, raises
 * OnRecoverAllHearts, spawns particles for 3 seconds, and plays the single-heart reward's sound.
 * After another 1.5 seconds it sets the end-of-battle state with the queue lock false.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;
using UnityEngine.Localization;
using GalreNia;
using GalreNia.Events;

namespace Astrea
{
    /// <summary>A Recover All Hearts Reward ScriptableObject.</summary>
    [CreateAssetMenu(fileName = "RecoverAllHeartsReward", menuName = "Data/Rewards/RecoverAllHeartsReward")]
    public class RecoverAllHeartsReward : Reward
    {
        [Header("Gain Heart Reward")]
        [SerializeField] private VoidEvent OnRecoverAllHearts;
        
        [Header("Recover Heart Particles Prefab")] 
        [SerializeField] private GameObject recoverHeartParticlesPrefab;
        
        [Header("SFX")]
        [SerializeField] private GainHeartReward gainHeartReward;
        
        /// <summary>Starts giving the RecoverAllHeartsReward.</summary>
        public override void GetReward()
        {
            ReferenceSingleton<CoroutineHandler>.Instance.Run(RecoverAllHeartsCoroutine());
        }

        private IEnumerator RecoverAllHeartsCoroutine()
        {
            // The reward state is entered only after this wait, not when GetReward is called.
            yield return new WaitForSeconds(0.5f);
            
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            
            OnRecoverAllHearts.Raise();
            ReferenceSingleton<VFXHandler>.Instance.GetVFX(recoverHeartParticlesPrefab, 3f);
            gainHeartReward.PlayGainHeartRewardSFX();
            
            yield return new WaitForSeconds(1.5f);
            ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
        }
    }
}
