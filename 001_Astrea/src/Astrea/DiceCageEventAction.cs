namespace Astrea
{
    using UnityEngine;

    /// <summary>
    /// Dice cage event action.
    ///     - Removes the starter dice.
    ///     - Clears the clearing reward.
    ///     - Gives a random dice reward per removed die.
    /// </summary>
    [CreateAssetMenu(fileName = "DiceCageEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/DiceCageEventAction", order = 0)]
    public class DiceCageEventAction : EventAction
    {
        [Header("Clearing Reward")]
        [SerializeField]
        private PlayerDiceInventoryData allDicePool;
        [SerializeField]
        private DiceTier starterDiceTier;
        [SerializeField]
        private RandomDiceReward randomDiceReward;
        [SerializeField]
        private MapHandler mapHandler;

        public override void ExecuteAction(EventButton eventButton)
        {
            //  Remove starter dice.
            int dieSize = 0;
            // Iterates backwards so RemoveAt does not skip the item after each removed one.
            // dieSize counts stack amounts, not entries: two entries of 3 and 2 give 5 rewards.
            for (int i = allDicePool.InventoryItems.Count - 1; i >= 0; i--)
            {
                if (allDicePool.InventoryItems[i].dice.DiceTier == starterDiceTier)
                {
                    dieSize += allDicePool.InventoryItems[i].amount;
                    allDicePool.InventoryItems.RemoveAt(i);
                }
            }

            //  Set null reward.
            mapHandler.SetClearingReward(null);

            //  Get random reward.
            randomDiceReward.GetRewardAmount(dieSize);
        }
    }
}
