/*
 * Repeatable star shard gamble at the mysterious fountain. Each press takes the shard cost through
 * loseStarShardsReward and rolls against the chance at the current attempt index. A success
 * redraws the panel with the success description. A failure advances the index, shows the failure
 * description, and fades the same button out and back in with refreshed text and enabled state.
 * FirstInitialize resets the attempt counter and the seeding flag, and that counter also drives
 * IsEventButtonEnabled and the result text, so all three stay in step.
 */
using System;

using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MysteriousFountainLoseStarShardsEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/MysteriousFountainLoseStarShardsEventAction")]
    public class MysteriousFountainLoseStarShardsEventAction : EventAction
    {
        const string mysteriousFountainLoseStarShardsEventActionNoMoreChancesID = "MysteriousFountainLoseStarShardsEventActionNoMoreChances";
        const string mysteriousFountainOption1EventDescriptionBaseID = "MysteriousFountainOption1EventDescriptionBase";
        [Header("Mysterious Fountain Star Shards")]
        [SerializeField]
        int[] gainStarBlessingChances;
        [SerializeField]
        int loseStarShardsAmount;
        [SerializeField]
        Reward loseStarShardsReward;
        [SerializeField]
        MapHandler mapHandler;
        /// <summary>
        /// NonSerialized keeps this runtime state out of the saved asset. FirstInitialize has to
        /// run before the first press to reset it.
        /// </summary>
        [NonSerialized]
        bool initialized;
        [NonSerialized]
        int starShardsAttemptsCounter;

        public int LoseStarShardsAmount => loseStarShardsAmount;

        public override void FirstInitialize(EventButton eventButton)
        {
            initialized = false;
            starShardsAttemptsCounter = 0;
            // The normal result text is used at first; this switches on only once every chance is
            // used up.
            useResultTextOnLoreTextAndDisableResultText = false;
        }

        public override void ExecuteAction(EventButton eventButton)
        {
            if (!initialized)
            {
                // The seed is set only on the first press of this event, so later presses continue
                // along the same sequence instead of restarting it.
                RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());
                initialized = true;
            }

            string baseEventDescription = GetLocalizedString(mysteriousFountainOption1EventDescriptionBaseID);

            // The index equals the number of failed attempts so far.
            if (RandomUtilities.RandomChanceWithSeed(gainStarBlessingChances[starShardsAttemptsCounter]))
            {
                loseStarShardsReward.GetReward();
                string buttonPressedEventDescriptionSuccess = eventButton.EventsPanel.GetButtonPressedEventDescriptionSuccess(eventButton.ButtonIndex);
                string finalDescriptionText = Smart.Format(baseEventDescription, buttonPressedEventDescriptionSuccess);
                eventButton.EventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(eventButton.ButtonIndex, true, customEventButtonOnUpdate, finalDescriptionText, true, false);
            }
            else
            {
                // Shards are taken on every attempt; a success ends the gamble through the button
                // update instead.
                loseStarShardsReward.GetReward();
                starShardsAttemptsCounter++;
                // With three chances, the third failure sets the counter to 3, which is past index
                // 2. The text then switches, and IsEventButtonEnabled turns the button off.
                if (starShardsAttemptsCounter > gainStarBlessingChances.Length - 1)
                {
                    useResultTextOnLoreTextAndDisableResultText = true;
                }

                //first, changes event description
                string buttonPressedEventDescriptionFailure = eventButton.EventsPanel.GetButtonPressedEventDescriptionFailure(eventButton.ButtonIndex);
                string finalDescriptionText = Smart.Format(baseEventDescription, buttonPressedEventDescriptionFailure);
                eventButton.EventsPanel.EventButtonPressedUpdateEventDescriptionFailure(finalDescriptionText);
                // Text and enabled state are refreshed while the button is hidden, so the new
                // chance or the no-more-chances text appears on fade in.
                eventButton.FadeCanvasGroupFadeOut(() =>
                {
                    //then, fade the button back in with updated text and state
                    eventButton.FadeCanvasGroupFadeIn();
                    eventButton.UpdateEventButtonText();
                    eventButton.UpdateIsEventButtonEnabled();
                    //then, a frame later, start showing the button texts
                    InvokeAlternatives.InvokeAfterFrame(GalreNia.CoroutineHandler.Instance, () =>
                    {
                        eventButton.StartShowingButtonTexts();
                    });
                });
            }
        }

        public override bool IsEventButtonEnabled()
        {
            // The button needs an attempt left and at least the shard cost in CurrentGold. With a
            // cost of 50 and 40 gold, the button stays disabled.
            return starShardsAttemptsCounter <= gainStarBlessingChances.Length - 1 && AssetsReference.Instance.PlayerRunData.CurrentGold >= loseStarShardsAmount;
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            if (starShardsAttemptsCounter <= gainStarBlessingChances.Length - 1)
            {
                // Joins the localized spend-cost text and the chance text for the current attempt
                // with a localized space.
                return Smart.Format(LocalizationManager.Instance.GetLocalizedSpendXStarShards(), loseStarShardsAmount) + LocalizationManager.Instance.GetLocalizedSpace() + Smart.Format(GetLocalizedString(resultTextID), gainStarBlessingChances[starShardsAttemptsCounter]);
            }
            else
            {
                return GetLocalizedString(mysteriousFountainLoseStarShardsEventActionNoMoreChancesID);
            }
        }
    }
}
