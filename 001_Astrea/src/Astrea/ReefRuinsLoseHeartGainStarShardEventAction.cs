/*
 * Two-step reef ruins option that trades a heart for the clearing reward; the serialized
 * firstClick flag chooses the step. The first step plays the vessel animation and redraws the
 * buttons at once. The second step registers a return-from-fade redraw with the base per-button
 * description and then fades. Inside the fade callback, the base sets the clearing reward and the
 * panel is cleaned.
 */
using System.Linq;
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ReefRuinsLoseHeartGainStarShardEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/ReefRuinsLoseHeartGainStarShardEventAction")]
    public class ReefRuinsLoseHeartGainStarShardEventAction : RewardEventAction
    {
        [Header("Catacomb Treasures Lose Heart")]
        [SerializeField]
        ReefRuinsButtonCustomEventSetup reefRuinsButtonCustomEventSetup;
        [SerializeField]
        BoolActionEvent OnFadeEventsPanelWithActionIgnoreDisableRewardsAnimation;
        [SerializeField]
        bool firstClick;

        public override void ExecuteAction(EventButton eventButton)
        {
            EventsPanel eventsPanel = eventButton.EventsPanel;
            if (firstClick)
            {
                reefRuinsButtonCustomEventSetup.ChangeSkeletonAnimationVessel(eventButton);
                eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(eventButton.ButtonIndex, true, customEventButtonOnUpdate, "", false, false);
            }
            else
            {
                eventsPanel.SetComingBackFromFadeAction(() =>
                {
                    eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(eventButton.ButtonIndex, true, customEventButtonOnUpdate, reefRuinsButtonCustomEventSetup.GetBaseButtonPressedEventDescription(eventButton.ButtonIndex), false, false);
                });
                OnFadeEventsPanelWithActionIgnoreDisableRewardsAnimation.Raise(false, () =>
                {
                    // The reward is set inside the fade callback, before the panel is cleaned.
                    base.ExecuteAction(eventButton);

                    eventsPanel.CleanEventDescriptionAndButtons(true);
                });
            }
        }

        public override bool IsEventButtonEnabled()
        {
            // The button is enabled only while the player has more than one heart.
            return AssetsReference.Instance.PlayerRunData.CurrentPlayerHearts > 1;
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            // Only the last reward's name is shown, and Last needs Rewards to be non-empty.
            string rewardName = clearingReward.Rewards.Last().RewardName;
            if (addDotAtTheEnd)
            {
                rewardName = string.Format(LocalizationManager.Instance.GetLocalizedDotAtTheEndFormat(), rewardName);
            }
            return string.Format(GetLocalizedString(resultTextID), rewardName);
        }
    }
}
