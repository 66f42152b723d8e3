using System.Collections;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using NaughtyAttributes;
using GalreNia;
using GalreNia.Events;
using GalreNia.Extensions;
using Astrea.RunModifiers;

namespace Astrea
{
    /// <summary>A Gold Reward ScriptableObject.</summary>
    [CreateAssetMenu(fileName = "GoldReward", menuName = "Data/Rewards/GoldReward")]
    public class GoldReward : Reward
    {
        private const string starShardsRewardID = "StarShardsReward_D";
        
        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;
        
        [Header("Assets")]
        [SerializeField] private int goldAmount;
        [SerializeField] private bool gettingGoldOnMap;
        [SerializeField] private bool gettingGoldOnEventNoDelay; //We are still inside of EndOfBatleState, the handler will set queue lock false inside this coroutine and dont wait until we finish reading the message to give the reward!
        [SerializeField, ShowIf("gettingGoldOnEventNoDelay")] private bool dontGoToEndOfBattleState; //Important for double reward, we only want the fade in panel behaviour by the first one.
        [SerializeField, ShowIf("gettingGoldOnEventNoDelay")] private bool goBackToEventsPanel; //We are still inside of EndOfBatleState, the handler will set queue lock false inside this coroutine and dont wait until we finish reading the message to give the reward!
        [SerializeField, ShowIf("goBackToEventsPanel")] private VoidEvent OnAfterRewardFadeInCanvasAndUpdateEventsPanel;

        /// <summary>Set the gold amount to be given.</summary>
        public void SetGoldAmount(int goldAmount) => this.goldAmount = goldAmount;
        /// <summary>
        /// True only when goldAmount is above zero.
        /// </summary>
        private bool goldAmountHigherThanZero => goldAmount > 0;

        /// <summary>Set whether the gold is given on an event without delay.</summary>
        public void SetGettingGoldOnEventNoDelay(bool gettingGoldOnEventNoDelay) => this.gettingGoldOnEventNoDelay = gettingGoldOnEventNoDelay;
        /// <summary>Set whether going to the end of battle state is skipped.</summary>
        public void SetDontGoToEndOfBattleState(bool value) => dontGoToEndOfBattleState = value;
        
        /// <summary>Gets the GoldReward name. Also, adds the amount.</summary>
        public override string GetRewardName()
        {
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(starShardsRewardID), goldAmount);
        }
        
        /// <summary>Starts giving the GoldRewards.</summary>
        public override void GetReward()
        {
            Debug.Log("-----------GET GOLD REWARD------------");
            ReferenceSingleton<CoroutineHandler>.Instance.Run(GetGoldCoroutine());
        }

        /// <summary>Updates the gold amount of the player and its manager, plays SFX, VFX, numbers etc.</summary>
        private IEnumerator GetGoldCoroutine()
        {
            // Three paths: on the map the gold is saved at once, with no state change; in an event
            // it is paid with no animation; otherwise it gets the timed reward animation.
            if (gettingGoldOnMap)
            {
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.ModifyGold(goldAmount);
                saveSystem.SaveGold();
            } else if (gettingGoldOnEventNoDelay)
            {
                ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.ModifyGold(goldAmount);

                // The events panel is handed back instead of leaving, so a second reward can
                // follow.
                if (goBackToEventsPanel)
                {
                    OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise(); //ForgeEventPanel listening it
                } else
                {
                    // With a double reward, only the first one should move on to the end-of-battle
                    // state.
                    if (!dontGoToEndOfBattleState)
                    {
                        // Waits one frame after paying the gold before leaving, without the usual
                        // delays.
                        yield return InvokeAlternatives.WaitOneFrame();
                        ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;
                        ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                    }
                }
            } 
            else
            {
                bool disableRewardsAnimation = ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation;
                ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
                
                if (goldAmount > 0) //Cool Gold Animation
                {
                    // Waits three frames before the gold animation starts.
                    yield return InvokeAlternatives.WaitForFrames(3);
                    // With Crimson Vault or Stellar Heritage active, this branch leaves at once
                    // without adding goldAmount here.
                    if (!ReferenceSingleton<MiscOmensHandler>.Instance.IsCrimsomVaultActive() && ReferenceSingleton<RunModifiersManager>.Instance.StellarHeritageRunModifier == null) //Crimson Vault disables the gold number animations
                    {
                        Debug.Log("-----------GET GOLD REWARD NO CRIMSOMVAULT------------");
                        // Each wait is skipped when reward animations are turned off; otherwise
                        // the total is 1.35 s (0.25 + 1.1).
                        if(!disableRewardsAnimation) yield return new WaitForSeconds(0.25f); //Delay animation
                        ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.ModifyGold(goldAmount);
                        if(!disableRewardsAnimation) yield return new WaitForSeconds(1.1f); //Animation time
                        Debug.Log("-----------GET GOLD REWARD GO END OF BATTLE STATE------------");

                        ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                    } else
                    {
                        ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                    }
                } else
                {
                    // Zero or negative amounts still go through ModifyGold, so the number effect
                    // shows.
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.ModifyGold(goldAmount); //0. For Crimson Vault Event Reward: just to show little numbers effect
                    if(!disableRewardsAnimation) yield return new WaitForSeconds(1.1f); //Animation time
                    ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                }
            }
        }
    }
}
