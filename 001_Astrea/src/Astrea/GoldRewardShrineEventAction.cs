/*
 * Inherits all of its behaviour from the reward event action, except that the base result text is
 * passed through RemoveLast before it is returned.
 */
namespace Astrea
{
	using UnityEngine;

	[CreateAssetMenu(fileName = "GoldRewardShrineEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/GoldRewardShrineEventAction", order = 0)]
	public class GoldRewardShrineEventAction : RewardEventAction
    {
        public override string GetEventButtonResultText(string resultTextID)
        {
            return base.GetEventButtonResultText(resultTextID).RemoveLast();
		}
	}
}
