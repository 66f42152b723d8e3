using System;

namespace Astrea
{
    /// <summary>
    /// A reward the player confirms in a panel (destroy, duplicate, forge); the optional action
    /// runs once the choice is confirmed, as the shop does to charge the item.
    /// </summary>
    public abstract class ConfirmReward : Reward
    {
        public override void GetReward()
        {
            GetReward(null);
        }

        public abstract void GetReward(Action OnAfterConfirmingAction = null);
    }
}
