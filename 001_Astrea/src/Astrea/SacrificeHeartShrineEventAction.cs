/*
 * Shrine event that gives a clearing reward picked at random from a list. GetEventButtonResultText
 * both chooses the reward and describes it, and ExecuteAction only passes the stored choice to the
 * map handler. For this reason the text must be generated before the button is executed.
 */
namespace Astrea
{
	using System;
	using NaughtyAttributes;
	using UnityEngine;
	using UnityEngine.Localization;

	[CreateAssetMenu(fileName = "SacrificeHeartShrineEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/SacrificeHeartShrineEventAction", order = 0)]
	public class SacrificeHeartShrineEventAction : EventAction
	{
		[Header("Clearing Reward")]
		[SerializeField] private ClearingReward[] possibleClearingRewards;
			[SerializeField] private MapHandler mapHandler;

		[SerializeField] private bool multipleStarBlessings;
		[ShowIf("multipleStarBlessings")][SerializeField] private GainMultipleStarBlessingsRewardEventAction gainMultipleStarBlessingsRewardEventAction;
		/// <summary>
		/// Not serialized, so the pick does not persist in the asset; only GetEventButtonResultText
		/// writes it and ExecuteAction reads it.
		/// </summary>
		[NonSerialized] private ClearingReward currentClearingReward;

			public override void ExecuteAction(EventButton eventButton)
		{
			mapHandler.SetClearingReward(currentClearingReward, true);
		}

		public override bool IsEventButtonEnabled()
		{
			return AssetsReference.Instance.PlayerRunData.CurrentPlayerHearts > 1;
		}

		public override string GetEventButtonResultText(string resultTextID)
		{
			// The random state is seeded from the map handler's current seed, so generating the
			// text again under the same seed picks the same reward.
			RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());
			currentClearingReward = possibleClearingRewards.PickRandom();

			string resultText = "";
			if (multipleStarBlessings)
			{
				// With multiple star blessings, only the first reward's name is shown; it is
				// followed by the other action's text after RemoveLast.
				resultText += currentClearingReward.Rewards.First().RewardName + "\n";
				resultText += gainMultipleStarBlessingsRewardEventAction.GetEventButtonResultText("").RemoveLast();
			}
			else
			{
				// Otherwise every reward name is listed, with newlines only between entries.
				for (int i = 0; i < currentClearingReward.Rewards.Length; i++)
				{
					resultText += currentClearingReward.Rewards[i].RewardName;
					if (i < currentClearingReward.Rewards.Length - 1) resultText += "\n";
				}
			}
			return resultText;
		}
	}
}
