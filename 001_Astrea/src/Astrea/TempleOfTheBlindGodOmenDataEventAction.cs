/*
 * Omen event action for a temple event. It registers a fade-in handler that moves the game to the
 * player reward state and shows one of two localized descriptions. It then fades the panel, may
 * tint the button for half a second, and hands the clearing reward to the map handler. The result
 * text describes gaining a false prophecy with star blessing or epic die text, or gaining a cursed
 * blessing that also names the omen.
 */
namespace Astrea
{
	using GalreNia;
	using NaughtyAttributes;
	using UnityEngine;


	[CreateAssetMenu(fileName = "TempleOfTheBlindGodOmenDataEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/TempleOfTheBlindGodOmenDataEventAction", order = 0)]
	public class TempleOfTheBlindGodOmenDataEventAction : OmenDataEventAction
	{
		private const string templeOfTheBlindGodButtonPressedEventDescriptionID = "TempleOfTheBlindGodButtonPressedEventDescription";
        private const string gainCursedEventButtonPressedEventDescriptionID = "CathedralOfTheHollowSunButtonPressedEventDescription";
        private const string gainFalseProphecyID = "GainFalseProphecy";
        private const string gainCursedBlessingID = "GainCursedBlessing";

		[Header("Temple Of The Blind God")]
		[SerializeField] private MapHandler mapHandler;
		[SerializeField] private ClearingReward clearingReward;
		[SerializeField] private bool gainStarBlessing;
		[SerializeField][ShowIf("gainStarBlessing")] private GainMultipleStarBlessingsRewardEventAction gainMultipleStarBlessingsRewardEventAction;
		[SerializeField] private bool gainEpicDice;
		[SerializeField][ShowIf("gainEpicDice")] private GainMultipleEpicDieRewardEventAction gainMultipleEpicDieRewardEventAction;
		/// <summary>
		/// Chooses the description shown after the fade and, when gainStarBlessing is also set, the
		/// cursed-blessing result text.
		/// </summary>
		[SerializeField] private bool badCurseEvent;

		public override void ExecuteAction(EventButton eventButton)
		{
			var eventsPanel = eventButton.EventsPanel;
			eventsPanel.SetComingBackFromFadeAction(() =>
			{
				ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();

				string description = badCurseEvent ? gainCursedEventButtonPressedEventDescriptionID : templeOfTheBlindGodButtonPressedEventDescriptionID;
				// Index -1 and a null custom update are passed together with an explicit
				// description string, instead of the 0-and-custom-update form used by other event
				// actions.
				eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(-1, true, null, GetLocalizedString(description));
            });

			OnFadeEventsPanelWithAction.Raise(false, () =>
			{
				eventsPanel.CleanEventDescriptionAndButtons(false);
			});

			if (gainStarBlessing)
			{
				eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(true);
				InvokeAlternatives.Invoke(CoroutineHandler.Instance, .5f,
				   () => { eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(false); });
			}

			// The clearing reward is set in the same call that raises the fade, outside its
			// callback.
			mapHandler.SetClearingReward(clearingReward, true);
		}

		public override string GetEventButtonResultText(string resultTextID)
		{
			string resultText = GetLocalizedString(gainFalseProphecyID);
			if (gainStarBlessing)
			{
				if(badCurseEvent)
				{
					// badCurseEvent changes the text only when star blessings are gained; if both
					// reward flags are set, star blessing takes priority, and if neither is set
					// the text is empty.
					return GetLocalizedString(gainCursedBlessingID).Smart(gainMultipleStarBlessingsRewardEventAction.GetEventButtonResultText(""), omenData.GetOmenName());
				}
				return resultText.Smart(gainMultipleStarBlessingsRewardEventAction.GetEventButtonResultText(""));
			}
			else if (gainEpicDice)
			{
				return resultText.Smart(gainMultipleEpicDieRewardEventAction.GetEventButtonResultText(""));
			}
			return "";
		}

		public override void InitializeActionDescriptionPanel(ActionDescriptionPanel actionDescriptionPanel)
		{
			// The omen comes from the inherited omenData, which also supplies the omen name in the
			// cursed-blessing text.
			actionDescriptionPanel.InitializeOmenInstance(omenData);
		}
	}
}
