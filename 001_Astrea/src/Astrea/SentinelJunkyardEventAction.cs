/*
 * Two-step event made from two assets of this type, with firstClick deciding each asset's role.
 * The first-click asset chooses an epic clearing reward from the companion count. While the panel
 * is faded, it removes all active companions and passes the count times epicDiePerSentinelAmount
 * to the second-click asset. After the last removal animation it raises an event. The second-click
 * asset shows that amount as its result text, then sends play to the map through the end-of-battle
 * state.
 */
namespace Astrea
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using GalreNia;
	using GalreNia.Events;
	using GalreNia.Variables;
	using UnityEngine.Localization;
	using NaughtyAttributes;


	[CreateAssetMenu(fileName = "SentinelJunkyardEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/SentinelJunkyardEventAction", order = 0)]
	public class SentinelJunkyardEventAction : EventAction
	{
		[Header("Sentinel Junkyard")]
		[SerializeField] private MapHandler mapHandler;
		/// <summary>
		/// Decides the asset's role; the ShowIf and HideIf fields are the ones each role uses.
		/// </summary>
		[SerializeField] private bool firstClick;
		[ShowIf("firstClick")][SerializeField] private ClearingReward oneEpicClearingReward;
		[ShowIf("firstClick")][SerializeField] private ClearingReward twoEpicsClearingReward;
		[ShowIf("firstClick")][SerializeField] private GameObjectReference companionPanelGameObjectReference;
		[ShowIf("firstClick")][SerializeField] private CurrentCompanions currentCompanions;
		[ShowIf("firstClick")][SerializeField] private int epicDiePerSentinelAmount;

        [ShowIf("firstClick")][SerializeField] protected BoolActionEvent OnFadeEventsPanelWithAction;
		[ShowIf("firstClick")][SerializeField] private VoidEvent OnAfterRewardFadeInCanvasAndUpdateEventsPanel;


		[ShowIf("firstClick")][SerializeField] private SentinelJunkyardEventAction sentinelJunkyardSecondClickEventAction;
		[HideIf("firstClick")][SerializeField] private GainMultipleEpicDieRewardEventAction gainMultipleEpicDieRewardEventAction;
		[HideIf("firstClick")][SerializeField] private DiceReward epicDieReward;

		/// <summary>
		/// Not serialized; the first-click asset writes it through SetSentinelDiscardedAmount, and
		/// the second-click asset's text reads it.
		/// </summary>
		[NonSerialized] private int sentinelDiscardedAmount;

		public override void ExecuteAction(EventButton eventButton)
		{
			EventsPanel eventsPanel = eventButton.EventsPanel;

			if (firstClick)
			{
				ClearingReward currentClearingReward;
				// Exactly one active companion selects the one-epic reward, and any other count
				// selects the two-epics reward.
				if (currentCompanions.ActiveCompanions.Count == 1) currentClearingReward = oneEpicClearingReward;
				else currentClearingReward = twoEpicsClearingReward;

                mapHandler.SetClearingReward(currentClearingReward, false);

				eventsPanel.SetComingBackFromFadeAction(() =>
				{
					eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(0, true, customEventButtonOnUpdate);
				});
				OnFadeEventsPanelWithAction.Raise(false, () =>
				{
					SentinelRecyclerEvent();
					eventsPanel.SetEventTextEmpty();
					eventsPanel.SetButtonTextsToEmptyAndAlphaCanvasGroupToZero();
					eventsPanel.StoreAllButtons();
				});
			}
			else
			{
				// Second click: clears the panel with a fade, moves to the end-of-battle state and
				// goes to the map without delays.
				eventsPanel.CleanEventDescriptionAndButtonsWithFade();

				GameStateManager.Instance.SetEndOfBattleStateWithQueueLockFalse();
				GameStateManager.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;

				eventsPanel.StoreWhenEnteredMap();
			}
		}

		public override bool IsEventButtonEnabled()
		{
            // The second click is always enabled; the first click needs at least one active
            // companion.
            return !firstClick || currentCompanions.ActiveCompanions.Count > 0;
        }

		public override string GetEventButtonResultText(string resultTextID)
		{
			if (firstClick) return GetLocalizedString(resultTextID).Smart(epicDiePerSentinelAmount);
			// An amount of exactly 1 uses the single die's reward name; for example, two
			// companions with epicDiePerSentinelAmount 1 give 2, which goes to the multiple-die
			// text.
			if (sentinelDiscardedAmount == 1) return epicDieReward.GetRewardName();
			return gainMultipleEpicDieRewardEventAction.GetEventButtonResultText(sentinelDiscardedAmount);
		}

		public void SentinelRecyclerEvent()
		{
			List<GameObject> decayedCompanions = new();
			// The loop runs backwards, so each Remove does not shift entries it has not visited
			// yet; decayedCompanions ends up in reverse order of the active list.
			for (int i = currentCompanions.ActiveCompanions.Count - 1; i >= 0; i--)
			{
				GameObject currentCompanion = currentCompanions.ActiveCompanions[i];
				decayedCompanions.Add(currentCompanion);
				currentCompanions.ActiveCompanions.Remove(currentCompanion);
			}
			// The amount is taken from every companion removed above; zero companions give 0.
			sentinelJunkyardSecondClickEventAction.SetSentinelDiscardedAmount(decayedCompanions.Count * epicDiePerSentinelAmount);
			currentCompanions.RuntimeCompanions.Clear();

			// A ScriptableObject cannot start coroutines itself, so the shared coroutine handler
			// runs the removal animation.
			CoroutineHandler.Instance.Run(OnDiscardAllCompanionsCoroutine(decayedCompanions));
		}

		public IEnumerator OnDiscardAllCompanionsCoroutine(List<GameObject> decayedCompanions)
		{
			yield return new WaitForSeconds(0.3f);
			// The animation loops over a duplicate, and the list it was passed is emptied.
			List<GameObject> companionsList = decayedCompanions.Duplicate();
			decayedCompanions.Clear();

			CompanionPanel companionPanel = companionPanelGameObjectReference.value.GetComponent<CompanionPanel>();
			for (int i = 0; i < companionsList.Count; i++)
			{
				// Only the last companion's removal callback raises the post-reward event, and the
				// omen feedback action fires once; an empty list triggers neither.
				if(i == companionsList.Count - 1)
				{
					companionPanel.RemoveCompanionAnimation(companionsList[i], () => {
						OnAfterRewardFadeInCanvasAndUpdateEventsPanel.Raise();
					});
					ReferenceSingleton<HeveliusOmensHandler>.Instance.StaffCapacitorFeedbackAction?.Invoke();
				}
				else companionPanel.RemoveCompanionAnimation(companionsList[i]);
			}
		}

		public void SetSentinelDiscardedAmount(int sentinelDiscardedAmount)
		{
			this.sentinelDiscardedAmount = sentinelDiscardedAmount;
		}
	}
}
