/*
 * Granting this reward invokes onShuffleShopItemTriggered, which ShopPanel sets to its handler;
 * with no handler, Invoke throws.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShuffleReward", menuName = "Data/Rewards/ShuffleReward", order = 0)]
    public class ShuffleReward : Reward
    {
        public System.Action onShuffleShopItemTriggered;

        public override void GetReward()
        {
            onShuffleShopItemTriggered.Invoke();
        }
    }
}
