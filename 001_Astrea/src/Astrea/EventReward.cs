/*
 * Reward asset that, when claimed, switches the game to the player reward state and then starts
 * its event through eventSetup, passing customEventSetup along. Both are asset fields set in the
 * inspector, and eventSetup must be assigned for GetReward to work.
 */
using UnityEngine;
using GalreNia.Sound;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EventReward", menuName = "Data/Rewards/EventReward", order = 0)]
    public class EventReward : Reward
    {
        // ----- ----- ----- ----- Fields ----- ----- ----- -----

        #region Fields - - Public

        public EventSetup eventSetup = default;
        public CustomEventSetup customEventSetup = default;

        #endregion


        // ----- ----- ----- ----- Methods ----- ----- ----- -----

        #region Methods - - Abstract Implementation

        public override void GetReward()
        {
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();

            eventSetup.SetupEvent(customEventSetup);
        }

        #endregion

        #region Methods - - Loops

        #endregion

        #region Methods - - Utility

        #endregion
    }
}
