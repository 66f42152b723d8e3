using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gives a starting effect to a companion the player picks: the event opens the companion
    /// preview to choose, and tells the companions which effect they may receive.
    /// </summary>
    [CreateAssetMenu(fileName = "CompanionStartingEffectReward", menuName = "Data/Rewards/CompanionStartingEffectReward", order = 0)]
    public class CompanionStartingEffectReward : Reward
    {
        [Header("Starting Effect")]
        [SerializeField] private StartingEffect startingEffect;
        [SerializeField] private StartingEffectEvent OnChooseCompanionToAddStartingEffect;

        public StartingEffect StartingEffect => startingEffect;

        public override void GetReward()
        {
            OnChooseCompanionToAddStartingEffect.Raise(startingEffect);
        }
    }
}
