/*
 * Event action that spends star shards, kept as gold, to raise the epic-dice chance of a linked
 * DicesmithStatueGainRandomDiceEventAction, which also redraws that action's button.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "DicesmithStatueIncreaseEpicChanceEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/DicesmithStatueIncreaseEpicChanceEventAction", order = 0)]
    public class DicesmithStatueIncreaseEpicChanceEventAction : EventAction
    {
        [Header("Mysterious Well Star Shards")]
        [SerializeField] private int loseStarShardsAmount = default;
        [SerializeField] private int gainEpicDiceChanceIncrease = default;
        [SerializeField] private DicesmithStatueGainRandomDiceEventAction dicesmithStatueGainRandomDiceEventAction = default;

        public override void ExecuteAction(EventButton eventButton)
        {
            AssetsReference.Instance.PlayerRunData.ModifyGold(-loseStarShardsAmount);
            dicesmithStatueGainRandomDiceEventAction.IncreaseEpicChanceAmount(gainEpicDiceChanceIncrease);
            // Re-checks this button after paying, since both the gold and the linked chance have
            // just changed.
            eventButton.UpdateIsEventButtonEnabled();
        }

        public override bool IsEventButtonEnabled()
        {
            // Enabled only while gold covers the cost and the linked chance is below 100; e.g.
            // chance 90 with an increase of 20 is still allowed and ends at 110.
            return (AssetsReference.Instance.PlayerRunData.CurrentGold >= loseStarShardsAmount && dicesmithStatueGainRandomDiceEventAction.GainEpicDiceChance < 100);
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            // {0} is the shard cost and {1} the chance increase.
            return Smart.Format(GetLocalizedString(resultTextID), loseStarShardsAmount, gainEpicDiceChanceIncrease);
        }
    }
}
