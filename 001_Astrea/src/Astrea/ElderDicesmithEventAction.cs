/*
 * Event action with two modes chosen by the serialized firstClick flag. In the first mode, the
 * player destroys dice through a spawned recycler panel and the reward is applied afterwards by
 * DiceDestroyedGainReward. In the second mode, the clearing reward is granted directly after a
 * panel fade. usedOnShrine decides whether the reward step resets the action and enters the reward
 * state, or only refreshes the events panel. buttonPressed records that the action ran:
 * FirstInitialize clears it, and Initialize clears it again only for shrine use.
 */
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.UI;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ElderDicesmithEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/ElderDicesmithEventAction", order = 0)]
    public class ElderDicesmithEventAction : EventAction
    {
        [Header("Old Dicesmith")]
        [SerializeField] private MapHandler mapHandler = default;
        [SerializeField] private ClearingReward clearingReward = default;
        [SerializeField] private Reward reward = default;
        [SerializeField] private PlayerDiceInventoryData dicePool = default;
        [SerializeField] private DiceTier starterDiceTier = default;
        [SerializeField] private int diceToDestroyAmount = default;
        public int DiceToDestroyAmount => diceToDestroyAmount;
        [SerializeField] private IntEvent OnDiceRecyclerEvent = default;
        [SerializeField] private GameObject destroyDiceRewardPanelPrefab = default;
        [SerializeField] private CameraReference dicePreviewCameraReference = default;

        /// <summary>
        /// Not a runtime click tracker: a serialized setting that selects the destroy-dice mode
        /// over the direct-reward mode.
        /// </summary>
        [SerializeField] private bool firstClick = default;
        const string elderDicesmithDestroyDieOptionResult = "ElderDicesmithDestroyDieOptionResult";

        [SerializeField] private bool usedOnShrine = default;

        [Header("Description")]
        [SerializeField] private bool isMultipleEpicDie = default;
        [SerializeField, ShowIf("isMultipleEpicDie")] private GainMultipleEpicDieRewardEventAction gainMultipleEpicDieRewardEventAction = default;
        [SerializeField, ShowIf("isMultipleEpicDie")] private int gainEpicDieAmount;

        /// <summary>
        /// Captured in Initialize; the non-shrine paths of ExecuteAction and
        /// DiceDestroyedGainReward use it, so Initialize must run before them.
        /// </summary>
        private EventsPanel eventsPanel = default;

        private bool buttonPressed = default;
        public bool ButtonPressed => buttonPressed;

        /// <summary>
        /// Also used to build the after-reward description ID, offset by one.
        /// </summary>
        private int buttonIndex = default;
        public override void FirstInitialize(EventButton eventButton)
        {
            buttonPressed = false;
        }
        public override void Initialize(EventButton eventButton)
        {
            eventsPanel = eventButton.EventsPanel;
            buttonIndex = eventButton.ButtonIndex;
            if (usedOnShrine)
                buttonPressed = false;
        }
        public override void ExecuteAction(EventButton eventButton)
        {
            // Set before either branch, so it holds true whichever mode runs.
            buttonPressed = true;
            if (firstClick)
            {
                // The spawned panel's canvas renders through the dice preview camera, and the
                // recycler event carries how many dice must be destroyed.
                GameObject destroyDiceRewardPanel = Instantiate(destroyDiceRewardPanelPrefab);
                destroyDiceRewardPanel.GetComponent<Canvas>().worldCamera = dicePreviewCameraReference.value;
                OnDiceRecyclerEvent.Raise(diceToDestroyAmount);
            }
            else
            {
                // Queued for when the panel fades back; e.g. buttonIndex 0 reads the key
                // ElderDicesmithOption1EventDescriptionAfterGainingReward.
                eventsPanel.SetComingBackFromFadeAction(() =>
                {
                    Debug.Log(buttonIndex);
                    eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(buttonIndex, true, customEventButtonOnUpdate, GetLocalizedString($"ElderDicesmithOption{buttonIndex + 1}EventDescriptionAfterGainingReward"));
                    GameStateManager.Instance.SetPlayerRewardStateState();
                });
                eventsPanel.CleanEventDescriptionAndButtonsWithFade();
                // End of battle is set to return to the events panel rather than the map before
                // the clearing reward is assigned.
                GameStateManager.Instance.EndOfBattleState.GoBackToEventsPanelInsteadOfMap = true;
                mapHandler.SetClearingReward(clearingReward);
            }
        }

        public void DiceDestroyedGainReward()
        {
            // For a shrine, this clears buttonPressed so the action can run again and goes
            // straight to the reward state. Otherwise, it only refreshes the panel for this button
            // with an empty description.
            if (usedOnShrine)
            {
                buttonPressed = false;
                GameStateManager.Instance.SetPlayerRewardStateState();
                mapHandler.SetClearingReward(clearingReward);
            }
            else
            {
                eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(buttonIndex, true, customEventButtonOnUpdate, "");
            }
        }

        public override string GetEventButtonResultText(string resultTextID)
        {

            if (firstClick)
            {
                string eventResultText = GetLocalizedString(elderDicesmithDestroyDieOptionResult);
                string rewardText = reward.GetRewardName();
                if (usedOnShrine)
                {
                    // For shrines, the {1} reward placeholder is stripped with or without its
                    // leading space and a trailing dot or comma is trimmed; the reward name then
                    // goes on its own line.
                    eventResultText = LanguagesIndexes.RemoveLastIfDotOrComma(eventResultText.Replace(" {1}", "").Replace("{1}", ""));
                    return (Smart.Format(eventResultText, diceToDestroyAmount)) + "\n" + rewardText;
                }
                else
                {
                    // {0} is the destroy count and {1} is either the multi-epic text for
                    // gainEpicDieAmount or the reward name.
                    return Smart.Format(eventResultText, diceToDestroyAmount, isMultipleEpicDie ? gainMultipleEpicDieRewardEventAction.GetEventButtonResultText(gainEpicDieAmount) : rewardText);
                }
            }
            else
            {
                if (!isMultipleEpicDie)
                    return reward.GetRewardName();
                else
                    return gainMultipleEpicDieRewardEventAction.GetEventButtonResultText(gainEpicDieAmount);

            }

        }
        public override bool IsEventButtonEnabled()
        {
            // Sums amounts of non-starter dice only and returns true once they reach
            // diceToDestroyAmount. E.g. with amounts 2 and 1 and three needed, it returns true on
            // the second item. An empty pool, or one holding only starter dice, returns false.
            if (firstClick)
            {
                int currentAddedAmount = 0;
                for (int i = 0; i < dicePool.InventoryItems.Count; i++)
                {
                    InventoryItem inventoryItem = dicePool.InventoryItems[i];
                    if (inventoryItem.dice.DiceTier != starterDiceTier)
                    {
                        currentAddedAmount += inventoryItem.amount;
                        if (currentAddedAmount >= diceToDestroyAmount)
                            return true;
                    }
                }
                return false;
            }
            return true;
        }
    }
}
