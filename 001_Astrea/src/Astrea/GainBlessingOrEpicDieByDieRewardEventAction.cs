/*
 * Trades dice of a tier for star blessings or epic dice. It builds one reward per multiple, fades
 * the events panel out, and returns to the panel after the rewards. It writes the result text with
 * the total gained.
 */
namespace Astrea
{
    using UnityEngine;
    using GalreNia;
    using GalreNia.Events;
    using UnityEngine.Localization.SmartFormat;
    using UnityEngine.Events;

    [CreateAssetMenu(fileName = "GainBlessingOrEpicDieByDieRewardEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/GainBlessingOrEpicDieByDieRewardEventAction", order = 0)]
    public class GainBlessingOrEpicDieByDieRewardEventAction : GainByDieTierRewardEventAction
    {
        [SerializeField]
        private bool starBlessing;

        [SerializeField]
        BoolActionEvent OnFadeEventsPanelWithAction;

        public override void ExecuteAction(EventButton eventButton)
        {
            // The coming-back action is registered before the fade starts. It runs later to set
            // the reward state and refresh this button's description and buttons.
            EventsPanel eventsPanel = eventButton.EventsPanel;
            eventsPanel.SetComingBackFromFadeAction(() => {

                ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
                eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(eventButton.ButtonIndex, true, customEventButtonOnUpdate, "", false);
            });

            // Raised with false and a callback that clears the panel's description and buttons
            // during the fade.
            OnFadeEventsPanelWithAction.Raise(false, () => {

                eventsPanel.CleanEventDescriptionAndButtons(false);
            });

            if (starBlessing)
            {
                //  Toggle background purple.
                eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(true);
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.5f, new UnityAction(() => {

                    eventButton.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(false);
                }));
            }

            // Makes the end-of-battle flow come back to the events panel instead of the map.
            ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.GoBackToEventsPanelInsteadOfMap = true;

            // Runs last, after the flow has been redirected. The parent then sets up and executes
            // the copied clearing reward.
            base.ExecuteAction(eventButton);
        }

        protected override Reward[] GetRewards()
        {
            // Each slot references the same reward asset. For example, a multiplier of 2 gives
            // [reward, reward].
            Reward[] rewards = new Reward[GetMultiplier()];
            for (int i = 0; i < rewards.Length; i++)
            {
                rewards[i] = reward;
            }

            return rewards;
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            // Arguments 0 to 2 are the resource amount, dice amount and localized tier label.
            string finalText = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(resultTextID), resourceAmount, diceAmount, diceTier.GetLocalizedDiceTierWithDie());

            if (starBlessing)
            {
                // The total is multiplier times resource amount; for example 2 times 1 shows 2.
                finalText += "\n" + Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("GainStarBlessingMultiple"), GetMultiplier() * resourceAmount);
            }
            else
            {
                finalText += "\n" + Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("GainEpicDieMultiple"), GetMultiplier() * resourceAmount);
            }

            if (addDotAtTheEnd)
            {
                // When addDotAtTheEnd is set, the whole text, second line included, is wrapped in
                // the localized dot-at-end format.
                finalText = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDotAtTheEndFormat(), finalText);
            }
            return finalText;
        }
    }
}
