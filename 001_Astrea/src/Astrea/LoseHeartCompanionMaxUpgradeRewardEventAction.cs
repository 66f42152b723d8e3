/*
 * Reward event action that needs more than one heart and at least one active companion. It fades
 * the events panel and grants the inherited reward while the panel is faded out.
 */
namespace Astrea
{
	using UnityEngine;
	using UnityEngine.Localization;

	[CreateAssetMenu(fileName = "LoseHeartCompanionMaxUpgradeRewardEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/LoseHeartCompanionMaxUpgradeRewardEventAction", order = 0)]
	public class LoseHeartCompanionMaxUpgradeRewardEventAction : RewardEventAction
	{
		[Header("Clearing Reward")]
		[SerializeField] private CurrentCompanions currentCompanions;
		[SerializeField] private GalreNia.Events.BoolActionEvent OnFadeEventsPanelWithActionIgnoreDisableRewardsAnimation;

		public override void ExecuteAction(EventButton eventButton)
		{
			var eventsPanel = eventButton.EventsPanel;
			// This is registered before the fade starts, so when the panel fades back in it shows
			// button 0's updated description with the custom button update.
			eventsPanel.SetComingBackFromFadeAction(() =>
			{
				eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(0, true, customEventButtonOnUpdate);
			});

			OnFadeEventsPanelWithActionIgnoreDisableRewardsAnimation.Raise(false, () =>
			{
				// The base reward runs and the panel is cleared inside the fade callback, not at
				// the moment the button is pressed.
				base.ExecuteAction(eventButton);
				eventsPanel.CleanEventDescriptionAndButtons(true);
			});
		}

		public override bool IsEventButtonEnabled()
		{
			return AssetsReference.Instance.PlayerRunData.CurrentPlayerHearts > 1 && currentCompanions.ActiveCompanions.Count > 0;
        }
	}
}
