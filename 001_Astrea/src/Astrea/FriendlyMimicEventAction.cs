/*
 * Event action that, when pressed, sets a clearing reward and raises a fade event whose callback
 * clears the panel. When the panel returns, it switches to the reward state and refreshes the
 * panel for this button. Its result text counts the DestroyRandomNonStarterDieReward entries in
 * the clearing reward. It then appends either the star blessing text or the epic die text,
 * preferring star blessing when both flags are set.
 */
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "FriendlyMimicEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/FriendlyMimicEventAction", order = 0)]
    public class FriendlyMimicEventAction : EventAction
    {
        [Header("Temple Of The Blind God")]
        [SerializeField] private ClearingReward clearingReward = default;
        [SerializeField] private BoolActionEvent OnFadeEventsPanelWithAction = default;

        [SerializeField] private bool gainStarBlessing = default;
        [SerializeField, ShowIf("gainStarBlessing")] private GainMultipleStarBlessingsRewardEventAction gainMultipleStarBlessingsRewardEventAction = default;
        [SerializeField] private bool gainEpicDice = default;

        [SerializeField, ShowIf("gainEpicDice")] private GainMultipleEpicDieRewardEventAction gainMultipleEpicDieRewardEventAction = default;
        const string destroyXRandomNonStarterDieID = "DestroyXRandomNonStarterDie";

        public override void ExecuteAction(EventButton eventButton)
        {
            // Makes the end of battle return to the events panel instead of the map.
            GameStateManager.Instance.EndOfBattleState.GoBackToEventsPanelInsteadOfMap = true;
            EventsPanel eventsPanel = eventButton.EventsPanel;
            // Registered before the fade event is raised, so it is set by the time the panel comes
            // back.
            eventsPanel.SetComingBackFromFadeAction(() =>
            {
                GameStateManager.Instance.SetPlayerRewardStateState();
                eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(eventButton.ButtonIndex, true, customEventButtonOnUpdate, "");

            });

            // The fade event carries false and a callback that empties the description and
            // buttons.
            OnFadeEventsPanelWithAction.Raise(false, () =>
            {
                eventsPanel.CleanEventDescriptionAndButtons(false);
            });

            if (gainStarBlessing)
            {
                // Star blessing only: the button background turns purple and is switched back
                // after 0.5 seconds.
                eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(true);
                InvokeAlternatives.Invoke(CoroutineHandler.Instance, 0.5f, () =>
                {
                    eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(false);
                });
            }
            AssetsReference.Instance.MapHandler.SetClearingReward(clearingReward);
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            // E.g. two DestroyRandomNonStarterDieReward entries among the rewards give 2 for {0}.
            int destroyRandomDie = 0;
            for (int i = 0; i < clearingReward.Rewards.Length; i++)
            {
                if (clearingReward.Rewards[i] is DestroyRandomNonStarterDieReward)
                {
                    destroyRandomDie++;
                }
            }

            string eventResultText = GetLocalizedString(destroyXRandomNonStarterDieID);
            if (gainStarBlessing)
            {
                return UnityEngine.Localization.SmartFormat.Smart.Format(eventResultText, destroyRandomDie) + LocalizationManager.Instance.GetLocalizedSpace() + gainMultipleStarBlessingsRewardEventAction.GetEventButtonResultText("");
            }
            if (gainEpicDice)
            {
                return UnityEngine.Localization.SmartFormat.Smart.Format(eventResultText, destroyRandomDie) + LocalizationManager.Instance.GetLocalizedSpace() + gainMultipleEpicDieRewardEventAction.GetEventButtonResultText("");
            }
            // Neither flag set yields an empty text.
            return "";
        }
    }
}
