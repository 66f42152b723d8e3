/*
 * Reward that only raises OnDestroyRandomOmen and leaves picking and removing the omen to its
 * listeners; unlike the other rewards here, it sets no game state.
 */
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    /// <summary>A Random Omen Reward ScriptableObject</summary>
    [CreateAssetMenu(fileName = "LoseRandomOmenReward", menuName = "Data/Rewards/LoseRandomOmenReward")]
    public class LoseRandomOmenReward : Reward
    {
        [SerializeField] private VoidEvent OnDestroyRandomOmen;

        /// <summary>Starts giving the LoseRandomOmenReward.</summary>
        public override void GetReward()
        {
            _ = ReferenceSingleton<GameStateManager>.Instance;
            OnDestroyRandomOmen.Raise(); //OmenList Animator listening
        }
    }
}
