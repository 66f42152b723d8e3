/*
 * Single-heart recovery reward. It enters the player reward state, raises OnPlayerGainHeart,
 * spawns heart particles for 3 seconds and plays the gain sound. After 1.5 seconds it sets the
 * end-of-battle state with the queue lock false. The sound method is public so
 * RecoverAllHeartsReward can play the same effect.
 */
using UnityEngine;
using FMODUnity;
using UnityEngine.Localization;
using GalreNia;
using GalreNia.Events;

namespace Astrea
{
    /// <summary>A Gain Heart Reward ScriptableObject.</summary>
    [CreateAssetMenu(fileName = "GainHeartReward", menuName = "Data/Rewards/GainHeartReward")]
    public class GainHeartReward : Reward
    {
        private const string recoverSingleHeartID = "RecoverSingleHeart";
        
        [Header("Gain Heart Reward")]
        [SerializeField] private VoidEvent OnPlayerGainHeart;
        
        [Header("Recover Heart Particles Prefab")] 
        [SerializeField] private GameObject recoverHeartParticlesPrefab;
        
        [Header("SFX")]
        [SerializeField] private EventReference gainHeartRewardSFX;
        
        /// <summary>Play the gain heart reward SFX.</summary>
        public void PlayGainHeartRewardSFX() => ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainHeartRewardSFX);

        /// <summary>Gets the GainHeartReward name.</summary>
        public override string GetRewardName() => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(recoverSingleHeartID);
        
        /// <summary>Starts giving the GainHeartReward.</summary>
        public override void GetReward()
        {
            // Entered before the event so listeners run while the game is in the reward state.
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            
            OnPlayerGainHeart.Raise();
            ReferenceSingleton<VFXHandler>.Instance.GetVFX(recoverHeartParticlesPrefab, 3f);
            PlayGainHeartRewardSFX();
            
            // The 1.5 s wait is shorter than the 3 s particle lifetime, so the state changes while
            // the particles are still playing.
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 1.5f, () =>
            {
                ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
            });
        }
    }
}
