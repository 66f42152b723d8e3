/*
 * Heart sacrifice reward: it enters the reward state and raises OnPlayerSacrificeHeart for the
 * losing-heart animation. It then waits for the corruption meter delay plus the game-over VFX
 * delay. After that it either raises the event-panel refresh event or returns to the end-of-battle
 * state, depending on raiseFadeInEventPanelAndUpdateIt.
 */
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    /// <summary>A Sacrifice Heart Reward ScriptableObject.</summary>
    [CreateAssetMenu(fileName = "SacrificeHeartReward", menuName = "Data/Rewards/SacrificeHeartReward")]
    public class SacrificeHeartReward : Reward
    {
        private const string sacrificeHeartID = "SacrificeHeart";
        
        [Header("Lose Heart Animation")]
        [SerializeField] private VoidEvent OnPlayerSacrificeHeart;
        /// <summary>
        /// Added to loseHeartLoseGameVFXDelayFloatReference to time the follow-up step.
        /// </summary>
        [SerializeField] private FloatReference delayToUpdateCorruptionMeterFloatReference;
        [SerializeField] private FloatReference loseHeartLoseGameVFXDelayFloatReference;
        /// <summary>
        /// Chooses the follow-up: true refreshes the events panel, false sets the end-of-battle
        /// state.
        /// </summary>
        [SerializeField] private bool raiseFadeInEventPanelAndUpdateIt;
        [SerializeField, ShowIf("raiseFadeInEventPanelAndUpdateIt")] private VoidEvent OnAfterRewardFadeInCanvasAndUpdateEventsPanel;
        
        /// <summary>Gets the SacrificeHeartReward name.</summary>
        public override string GetRewardName() => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(sacrificeHeartID);

        /// <summary>Starts giving the SacrificeHeartReward.</summary>
        public override void GetReward()
        {
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            OnPlayerSacrificeHeart.Raise(); //Event to show player losing a heart animation
            // Delay example: a meter delay of 1.0 and a VFX delay of 2.0 give 1.0 + 2.0 + 0.1 =
            // 3.1 seconds before the follow-up runs.
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToUpdateCorruptionMeterFloatReference.Value + loseHeartLoseGameVFXDelayFloatReference.Value + 0.1f, () => //Wait for animation delay and game over vfx time with a small delay of 0.1
            {
                // Only one branch runs: either the events panel refresh or the end-of-battle
                // state, never both.
                if (raiseFadeInEventPanelAndUpdateIt)
                {
                    OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise(); //ForgeEventPanel listening it
                } else
                {
                    ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                }
            });
        }
    }
}
