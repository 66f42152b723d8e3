/*
 * Hands a fixed clearing reward to the map handler. The button is enabled only while the player's
 * current hearts are below the maximum. The result text lists the reward names, one per line.
 */
namespace Astrea
{
	using UnityEngine;

	[CreateAssetMenu(fileName = "GainHeartEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/GainHeartEventAction", order = 0)]
	public class GainHeartEventAction : EventAction
	{
		[Header("Clearing Reward")]
		[SerializeField] private ClearingReward clearingReward;
		[SerializeField] private MapHandler mapHandler;

		public override void ExecuteAction(EventButton eventButton)
		{
			mapHandler.SetClearingReward(clearingReward, true);
		}

		public override bool IsEventButtonEnabled()
		{
			return AssetsReference.Instance.PlayerRunData.CurrentPlayerHearts < AssetsReference.Instance.PlayerRunData.CurrentPlayerMaxHearts;
		}

		public override string GetEventButtonResultText(string resultTextID)
		{
			string resultText = "";
			for (int i = 0; i < clearingReward.Rewards.Length; i++)
			{
				resultText += clearingReward.Rewards[i].RewardName;
				// A newline goes between names but not after the last one; for example, rewards A
				// and B produce "A\nB", and an empty reward array produces an empty string.
				if (i < clearingReward.Rewards.Length - 1) resultText += "\n";
			}
			return resultText;
		}
	}
}
