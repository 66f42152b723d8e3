/*
 * Trades dice of a tier for star shards. One gold reward copy carries the multiplier times the
 * resource amount, and the result text shows that total.
 */
namespace Astrea
{
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    [CreateAssetMenu(fileName = "GainStarShardsByDieRewardEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/GainStarShardsByDieRewardEventAction", order = 0)]
    public class GainStarShardsByDieRewardEventAction : GainByDieTierRewardEventAction
    {
        protected override Reward[] GetRewards()
        {
            // The reward asset is copied and cast, so the serialized reward must be a GoldReward.
            GoldReward goldReward = Instantiate(reward) as GoldReward;

            Reward[] rewards = new Reward[1];

            // For example, a multiplier of 3 with resourceAmount 5 gives 15. The flags grant the
            // gold at once during the event and skip the end-of-battle state.
            goldReward.SetGoldAmount(GetMultiplier() * resourceAmount);
            goldReward.SetGettingGoldOnEventNoDelay(true);
            goldReward.SetDontGoToEndOfBattleState(true);
            
            rewards[0] = goldReward;

            return rewards;
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            // Line one fills the option text with the amounts and tier label. Line two shows the
            // total shards from the same multiplier times resource amount.
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(resultTextID), resourceAmount, diceAmount, diceTier.GetLocalizedDiceTierWithDie()) + "\n" + Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("StarShardsReward_D"), GetMultiplier() * resourceAmount);
        }
    }
}
