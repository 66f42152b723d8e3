/*
 * Turns each dice roll of a reward into a row of cards: two dice use the two-card row, three the
 * three-card row, and epic dice the epic row. The first roll of a reward saves the DiceReward from
 * the end-of-battle state and raises the init event. A reshuffle calls that reward's GetReward
 * again, and its new roll comes back through OnDiceRewardsGenerated with shuffleButtonUsed set, so
 * only the cards change. Confirm asks every card to give its die, and the chosen die comes back to
 * OnDiceRewardChosen. EndRewardState resets the per-reward flags and the 3D dice, then returns to
 * the end-of-battle state once the fade-out ends.
 */
using System.Collections.Generic;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Chest panel offering two or three dice, or epic dice, with confirm, skip and a single
    /// reshuffle per reward. The chosen die joins the dice pool.
    /// </summary>
    public class DiceRewardPanel : MonoBehaviour
    {
        [Header("Events")]
        [SerializeField] private VoidEvent OnInitializedDiceRewardPanel;
        [SerializeField] private VoidEvent OnEndedDiceRewardPanel;

        [Header("Shuffle")]
        [SerializeField] private GameObject shuffleButton;
        [SerializeField] private BoolReference shuffleOmenActiveBoolReference;

        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private DiceRewardInstance[] twoDiceRewardInstances;
        [SerializeField] private DiceRewardInstance[] threeDiceRewardInstances;
        [SerializeField] private GameObject[] twoDiceRewardGameObjects;
        [SerializeField] private GameObject[] threeDiceRewardGameObjects;
        [SerializeField] private Button confirmButton;
        [SerializeField] private ZoomableInstance confirmButtonZoomableInstance;
        [SerializeField] private ZoomableInstance skipButtonZoomableInstance;

        [Header("Epic Dice")]
        [SerializeField] private DiceTier epicDiceTier;
        [SerializeField] private DiceRewardInstance[] epicDiceRewardInstances;
        [SerializeField] private GameObject epicDiceRewardGameObject;
        [SerializeField] private ZoomableInstance epicDiceSkipButtonZoomableInstance;

        [Header("Assets")]
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList;

        private DiceReward currentDiceReward;
        private DiceRewardInstance[] diceRewards;
        private bool epicDiceReward;
        private bool shuffleButtonUsed;

        public bool EpicDiceReward => epicDiceReward;
        public DiceRewardInstance[] DiceRewards => diceRewards;
        public DiceRewardInstance[] EpicDiceRewards => epicDiceRewardInstances;
        public GameObject ShuffleButton => shuffleButton;
        public ZoomableInstance ConfirmButtonZoomableInstance => confirmButtonZoomableInstance;
        public ZoomableInstance SkipButtonZoomableInstance => skipButtonZoomableInstance;
        public ZoomableInstance EpicDiceSkipButtonZoomableInstance => epicDiceSkipButtonZoomableInstance;

        public bool IsShuffleButtonActive()
        {
            return !shuffleButtonUsed && shuffleOmenActiveBoolReference.Value;
        }

        /// <summary>
        /// Listens to the dice reward's roll. An empty roll ends the reward as a skip.
        /// </summary>
        public void OnDiceRewardsGenerated(List<Dice> dice)
        {
            // An empty roll goes straight to EndRewardState, before the init event fires or any
            // card is filled.
            if (dice.Count == 0)
            {
                OnSkipDiceRewardButtonPressed();
                return;
            }

            // When shuffleButtonUsed is set, this roll is the reshuffle, so the saved reward and
            // the earlier init event stand.
            if (!shuffleButtonUsed)
            {
                currentDiceReward = ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.CurrentReward as DiceReward;
                OnInitializedDiceRewardPanel.Raise();
            }

            // Runs for the reshuffled roll too, so every die that was ever shown is recorded.
            dicesRewardsListsList.DiceDiscovered(dice, false);

            // Only the first die's tier decides. For example, a roll whose first die is in
            // epicDiceTier uses the epic row whatever its count.
            epicDiceReward = dice[0].DiceTier == epicDiceTier;
            // Exactly three dice pick the three-card row, and any other count picks the two-card
            // row. This is set even for an epic roll, which does not show it.
            diceRewards = dice.Count == 3 ? threeDiceRewardInstances : twoDiceRewardInstances;

            epicDiceRewardGameObject.SetActive(epicDiceReward);
            // An epic roll hides both normal rows. Otherwise exactly one of them shows, chosen by
            // the same count test as above.
            SetActive(twoDiceRewardGameObjects, !epicDiceReward && dice.Count != 3);
            SetActive(threeDiceRewardGameObjects, !epicDiceReward && dice.Count == 3);

            DiceRewardInstance[] instances = epicDiceReward ? epicDiceRewardInstances : diceRewards;
            // Both bounds apply. Dice beyond the number of cards are not shown, and cards beyond
            // the roll's count are left as they were.
            for (int i = 0; i < instances.Length && i < dice.Count; i++)
            {
                // Populate also stores the card's previous 3D die before it spawns the new one.
                instances[i].Populate(dice[i], true);
            }

            // Confirm stays off after every roll, a reshuffle included, until a card is pressed.
            confirmButton.interactable = false;
            // Only the first roll decides whether the shuffle button shows. After a reshuffle it
            // stays hidden because ShuffleDiceButtonPressed turned it off.
            if (!shuffleButtonUsed)
            {
                shuffleButton.SetActive(shuffleOmenActiveBoolReference.Value);
            }

            fadeCanvasGroup.Fade(true);
            ReferenceSingleton<InputManager>.Instance.InitializeDiceRewardJoystickInput(this);
        }

        /// <summary>
        /// Listens to the reward buttons: a picked card enables confirm.
        /// </summary>
        public void OnRewardButtonPressed(GameObject rewardButton)
        {
            // The selection itself is kept by each card's DieRewardButton. The panel only unlocks
            // confirm here.
            confirmButton.interactable = true;
        }

        public void OnConfirmButtonPressed()
        {
            // Uses the same row test as OnDiceRewardsGenerated, based on the last roll.
            DiceRewardInstance[] instances = epicDiceReward ? epicDiceRewardInstances : diceRewards;
            for (int i = 0; i < instances.Length; i++)
            {
                // Every card is told, but only the selected one raises its die. The panel does not
                // end the reward here; that waits for OnDiceRewardChosen.
                instances[i].GetComponent<DieRewardButton>().OnConfirmRewardButtonPressed();
            }
        }

        /// <summary>
        /// Listens to the chosen card's die.
        /// </summary>
        public void OnDiceRewardChosen(Dice dice)
        {
            // Adds one copy of the chosen die to the dice pool.
            dicePool.IncreaseDiceAmount(dice, 1, false, true, true);
            EndRewardState();
        }

        public void OnSkipDiceRewardButtonPressed()
        {
            EndRewardState();
        }

        public void ShuffleDiceButtonPressed()
        {
            // Set before GetReward so the incoming roll only swaps the cards.
            shuffleButtonUsed = true;
            shuffleButton.SetActive(false);
            confirmButton.interactable = false;
            // Stores the 3D dice of all rows before the new roll fills the cards.
            StoreDice();
            currentDiceReward.GetReward();
        }

        /// <summary>
        /// Resets per-reward state so the next reward starts with a fresh roll and a shuffle.
        /// </summary>
        private void EndRewardState()
        {
            OnEndedDiceRewardPanel.Raise();
            if (currentDiceReward != null)
            {
                // currentDiceReward is null if the end-of-battle reward was not a DiceReward when
                // the first roll came in.
                currentDiceReward.JustShuffledDiceData.Clear();
            }
            confirmButton.interactable = false;
            // Clearing the flag makes the next reward's first roll save its own reward and raise
            // the init event again.
            shuffleButtonUsed = false;
            // Stores all three rows, not only the shown one, so no 3D die stays out after the
            // panel closes.
            StoreDice();

            // The state change waits for the fade-out callback, so the panel is hidden before the
            // end-of-battle state resumes.
            fadeCanvasGroup.Fade(false, () => ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse());
        }

        private void StoreDice()
        {
            StoreDice(twoDiceRewardInstances);
            StoreDice(threeDiceRewardInstances);
            StoreDice(epicDiceRewardInstances);
        }

        private static void StoreDice(DiceRewardInstance[] instances)
        {
            for (int i = 0; i < instances.Length; i++)
            {
                instances[i].StoreReceiveDiceAnimation();
            }
        }

        private static void SetActive(GameObject[] gameObjects, bool value)
        {
            for (int i = 0; i < gameObjects.Length; i++)
            {
                gameObjects[i].SetActive(value);
            }
        }
    }
}
