/*
 * Reward asset for a shrine. Claiming it raises the event assigned to play the shrine background
 * music, then switches the game to the player reward state. Listeners of that VoidEvent do the
 * actual playing, so the asset's OnPlayShrineBGM field must be set in the inspector or Raise has
 * nothing to call.
 */
using UnityEngine;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShrineReward", menuName = "Data/Rewards/ShrineReward", order = 0)]
    public class ShrineReward : Reward
    {
        // ----- ----- ----- ----- Fields ----- ----- ----- -----

        #region Fields - - Serialize

        [SerializeField]
        private VoidEvent OnPlayShrineBGM = default;

        #endregion


        #region Fields - - Public

        #endregion


        // ----- ----- ----- ----- Methods ----- ----- ----- -----

        #region Methods - - Abstract Implementation

        public override void GetReward()
        {
            OnPlayShrineBGM.Raise();
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
        }

        #endregion

        #region Methods - - Callback      

        #endregion

        #region Methods - - Loops

        #endregion

        #region Methods - - Coroutines

        #endregion

        #region Methods - - Utility

        #endregion
    }
}
