/*
 * Resolves the mysterious fountain heart gamble behind a panel fade. Inside the fade callback, the
 * clearing reward is set, the event text is emptied and the buttons are stored. When the panel
 * returns, a seeded roll picks the success or failure button data for button 1. The roll uses the
 * chance held by MysteriousFountainLoseHeartEventAction, so both actions share one value.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "LoseHeartFadeEventsPanelEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/LoseHeartFadeEventsPanelEventAction")]
    public class LoseHeartFadeEventsPanelEventAction : RewardEventAction
    {
        const string mysteriousFountainProceedToLoseHeartLoreID = "MysteriousFountainProceedToLoseHeartLore";
        [Header("Clearing Reward")]
        [SerializeField]
        BoolActionEvent OnFadeEventsPanelWithActionIgnoreDisableRewardsAnimation;
        [SerializeField]
        MysteriousFountainLoseHeartEventAction mysteriousFountainLoseHeartEventAction;
        [SerializeField]
        EventButtonData successEventButtonData;
        [SerializeField]
        EventButtonData failureEventButtonData;

        public override void ExecuteAction(EventButton eventButton)
        {
            EventsPanel eventsPanel = eventButton.EventsPanel;
            eventsPanel.SetComingBackFromFadeAction(() =>
            {
                // Seeding from the map tracker first makes the same fountain at the same map
                // position roll the same outcome.
                RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());
                if (RandomUtilities.RandomChanceWithSeed(mysteriousFountainLoseHeartEventAction.GainStarBlessingChance))
                {
                    // Button 1 is the target no matter which button was pressed. Only the success
                    // path passes true as the fifth argument.
                    eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(1, true, successEventButtonData, eventsPanel.GetButtonPressedEventDescriptionSuccess(1), true, false);
                }
                else
                {
                    eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(1, true, failureEventButtonData, eventsPanel.GetButtonPressedEventDescriptionFailure(1), false, false);
                }
            });
            OnFadeEventsPanelWithActionIgnoreDisableRewardsAnimation.Raise(false, () =>
            {
                mapHandler.SetClearingReward(clearingReward, true);
                eventsPanel.SetEventTextEmpty();
                eventsPanel.StoreAllButtons();
            });
        }

        /// <summary>
        /// The given ID is ignored, and the fixed lore string is always returned.
        /// </summary>
        public override string GetEventButtonLoreText(string resultTextID)
        {
            return GetLocalizedString(mysteriousFountainProceedToLoseHeartLoreID);
        }
    }
}
