/*
 * Gives a companion starting effect. ExecuteAction claims the reward, registers what the panel
 * shows when it fades back in, and then fades the panel. During the fade it clears the panel and
 * raises the glow-off event. The effect instance given to InitializeEffectInstance feeds the
 * description panel. The result text fills a localized template with the effect's amount and name,
 * with special handling for no-value and infinite amounts.
 */
namespace Astrea
{
    using System;
	using Febucci.UI;
	using GalreNia;
	using GalreNia.Events;
	using UnityEngine;
	using UnityEngine.Localization;
	using UnityEngine.Localization.SmartFormat.PersistentVariables;

	[CreateAssetMenu(fileName = "StartingEffectToSentinelEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/StartingEffectToSentinelEventAction", order = 0)]
	public class StartingEffectToSentinelEventAction : EventAction
	{
		[Header("Clearing Reward")]
		[SerializeField] private CurrentCompanions currentCompanions;
		[SerializeField] private CompanionStartingEffectReward companionStartingEffectReward;
		[SerializeField] protected BoolActionEvent OnFadeEventsPanelWithAction;
		[SerializeField] private VoidEvent OnDisableTinkeringLabGlow;
		/// <summary>
		/// Must be set through InitializeEffectInstance before InitializeActionDescriptionPanel
		/// runs; otherwise the panel receives whatever the field already holds.
		/// </summary>
		[NonSerialized] private EffectInstance effectInstance;


		public CompanionStartingEffectReward CompanionStartingEffectReward { get => companionStartingEffectReward; }

		public void InitializeEffectInstance(EffectInstance effectInstance) => this.effectInstance = effectInstance;

		public override void ExecuteAction(EventButton eventButton)
		{
			// Only with exactly two active companions is the button tinted purple; the tint is
			// removed 0.45 seconds later.
			if (currentCompanions.ActiveCompanions.Count == 2)
			{
				eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(true);
                InvokeAlternatives.Invoke(CoroutineHandler.Instance, .45f,
                    () => { eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(false); });
			}

            var eventsPanel = eventButton.EventsPanel;
            eventsPanel.SetComingBackFromFadeAction(() =>
            {
                eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(0, true, customEventButtonOnUpdate);
			});

			// The reward is claimed right away, before the fade is raised, not inside its
			// callback.
			companionStartingEffectReward.GetReward();

			OnFadeEventsPanelWithAction.Raise(false, () =>
			{
				eventsPanel.CleanEventDescriptionAndButtons(false);

				OnDisableTinkeringLabGlow.Raise();
			});
		}

		public override bool IsEventButtonEnabled()
		{
			return currentCompanions.ActiveCompanions.Count > 0;
		}

        public override void InitializeActionDescriptionPanel(ActionDescriptionPanel actionDescriptionPanel)
        {
            // The null is cast to GameObject to choose which Initialize overload is called.
            actionDescriptionPanel.Initialize(effectInstance, (GameObject)null);
        }

        public override string GetEventButtonResultText(string resultTextID)
		{
			string resultText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("SentinelGainEffectEventDescription");
			string effectName = companionStartingEffectReward.StartingEffect.Effect.GetEffectName();
			int effectAmount = companionStartingEffectReward.StartingEffect.EffectAmount;

			// Both special amounts remove the {1} placeholder and the space after {0}, so the text
			// holds only the effect name; for infinity, the name is first wrapped in the localized
			// infinity format.
			if(effectAmount == EffectsValues.NO_VALUE)
			{
				resultText = resultText.Replace("{1}", "").Replace("{0} ", "{0}");
				return resultText.Smart(effectName);
			}
			else if (effectAmount == EffectsValues.INFINITY)
			{
				resultText = resultText.Replace("{1}", "").Replace("{0} ", "{0}");
				return resultText.Smart(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedInfinity().Smart(effectName));
			}
			// An ordinary amount fills {0} with the number and {1} with the effect name.
			return resultText.Smart(effectAmount, effectName);
		}
	}
}
