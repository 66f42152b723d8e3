/*
 * Reward action that pays out by how many full sets of diceAmount dice of one tier the pool holds.
 * It swaps in a copy of the clearing reward filled by GetRewards while the base action runs. It
 * also enables its button only when at least one set exists.
 */
namespace Astrea
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "GainByDieTierRewardEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/GainByDieTierRewardEventAction", order = 0)]
    public class GainByDieTierRewardEventAction : RewardEventAction
    {
        [SerializeField]
        protected DiceTier diceTier;
        [SerializeField]
        protected int diceAmount;
        [SerializeField]
        protected Reward reward;
        [SerializeField]
        protected int resourceAmount = 1;

        public override void ExecuteAction(EventButton eventButton)
        {
            //  Set reward.
            ClearingReward temporaryClearingReward = clearingReward;
            // The rewards are set on a copy, so the clearing reward asset itself is not changed.
            clearingReward = Instantiate(clearingReward);
            clearingReward.SetRewards(GetRewards());

            base.ExecuteAction(eventButton);

            //  Reset reward.
            clearingReward = temporaryClearingReward;
        }

        protected virtual Reward[] GetRewards()
        {
            // Empty by default; subclasses build the actual rewards.
            return new Reward[] { };
        }

        public int GetMultiplier()
        {
            // The count is divided and floored: 7 dice with diceAmount 3 gives 2.33, so the
            // multiplier is 2.
            return Mathf.FloorToInt((float)ReferenceSingleton<AssetsReference>.Instance.DicePool.GetDiceAmountFromSpecificTier(diceTier) / (float)diceAmount);
        }

        //  On Condition to be Enabled.
        public override bool IsEventButtonEnabled()
        {
            // The button is enabled only when at least one full set of dice exists.
            return GetMultiplier() >= 1;
        }
    }
}
