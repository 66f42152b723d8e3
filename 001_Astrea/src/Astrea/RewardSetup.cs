/*
 * Battle-scene setup for a reward node. After the base setup it raises an event to hide the turn
 * counter text, enters the player reward state and spawns the current reward's prop. Unless that
 * reward is a ShrineClearingReward, it then moves to the end-of-battle state, either at once or
 * after half a second.
 */
using UnityEngine;
using UnityEngine.Events;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RewardSetup", menuName = "Data/BattleSceneSetups/RewardSetup", order = 0)]
    public class RewardSetup : BattleSceneSetup
    {
        // ----- ----- ----- ----- Fields ----- ----- ----- -----

        #region Fields - - SerializeFields

        [SerializeField]
        private VoidEvent OnDisableTurnCounterText = default;

        #endregion


        // ----- ----- ----- ----- Methods ----- ----- ----- -----

        #region Methods - - Loops

        public override void SetupScene()
        {
            base.SetupScene();

            OnDisableTurnCounterText.Raise();
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();

            if (mapHandler.CurrentReward != null)
            {
                mapHandler.CurrentReward.InstantiatePropPrefab();

                // A ShrineClearingReward leaves the scene in the player reward state, and
                // SetupScene returns without scheduling the end-of-battle state.
                if (!(mapHandler.CurrentReward is ShrineClearingReward))
                {
                    GoToEndOfBattleState();

                    return;
                }
            }
            else
            {
                GoToEndOfBattleState();

                return;
            }

            // The change is immediate when reward animations are disabled or when the first reward
            // is a CompanionReward. Otherwise it waits 0.5 seconds on the shared CoroutineHandler.
            // With no current reward, only the animation setting decides.
            void GoToEndOfBattleState()
            {
                bool shouldGoToEndOfBattleStateImmediatelly = false;

                if (ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
                {
                    shouldGoToEndOfBattleStateImmediatelly = true;
                }

                if (mapHandler.CurrentReward != null && mapHandler.CurrentReward.Rewards.First() is CompanionReward)
                {
                    shouldGoToEndOfBattleStateImmediatelly = true;
                }

                if (!shouldGoToEndOfBattleStateImmediatelly)
                {
                    InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 0.5f, delegate
                    {
                        ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                    });
                }
                else
                {
                    ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
                }
            }
        }

        #endregion
    }
}
