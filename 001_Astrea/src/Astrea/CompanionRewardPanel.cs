using System.Collections.Generic;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Panel offering the sentinels of a companion reward, with confirm, skip and a single
    /// reshuffle per reward. With two sentinels already, the choice of the one to replace hides
    /// this panel until the new one is placed or the player backs out.
    /// </summary>
    public class CompanionRewardPanel : MonoBehaviour
    {
        [Header("Events")]
        [SerializeField] private VoidEvent OnInitializedCompanionRewardPanel;
        [SerializeField] private VoidEvent OnEndedCompanionRewardPanel;

        [Header("Shuffle")]
        [SerializeField] private GameObject shuffleButton;
        [SerializeField] private BoolReference shuffleOmenActiveBoolReference;

        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private CompanionRewardInstance[] companionRewardInstances;
        [SerializeField] private Button confirmButton;
        [SerializeField] private ZoomableInstance confirmButtonZoomableInstance;
        [SerializeField] private ZoomableInstance skipButtonZoomableInstance;
        [SerializeField] private SwitchBetweenDiceCompanionButton switchBetweenDiceCompanionButton;

        [Header("Assets")]
        [SerializeField] private CompanionsListsList companionsListsList;

        private CompanionReward currentCompanionReward;
        private bool shuffleButtonUsed;

        public CompanionRewardInstance[] CompanionRewardInstances => companionRewardInstances;
        public GameObject ShuffleButton => shuffleButton;
        public ZoomableInstance ConfirmButtonZoomableInstance => confirmButtonZoomableInstance;
        public ZoomableInstance SkipButtonZoomableInstance => skipButtonZoomableInstance;
        public SwitchBetweenDiceCompanionButton SwitchBetweenDiceCompanionButton => switchBetweenDiceCompanionButton;

        public bool IsShuffleButtonActive()
        {
            return !shuffleButtonUsed && shuffleOmenActiveBoolReference.Value;
        }

        /// <summary>
        /// Listens to the companion reward's roll. An empty roll ends the reward as a skip.
        /// </summary>
        public void OnRuntimeCompanionRewardsGenerated(List<RuntimeCompanion> runtimeCompanions)
        {
            if (runtimeCompanions.Count == 0)
            {
                OnSkipCompanionRewardButtonPressed();
                return;
            }

            if (!shuffleButtonUsed)
            {
                currentCompanionReward = ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.CurrentReward as CompanionReward;
                ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
                OnInitializedCompanionRewardPanel.Raise();
                shuffleButton.SetActive(shuffleOmenActiveBoolReference.Value);
            }

            switchBetweenDiceCompanionButton.SetToShowSentinel();

            List<CompanionData> companionDatas = new List<CompanionData>();

            for (int i = 0; i < companionRewardInstances.Length; i++)
            {
                bool hasCompanion = i < runtimeCompanions.Count;
                companionRewardInstances[i].gameObject.SetActive(hasCompanion);

                if (hasCompanion)
                {
                    companionDatas.Add(runtimeCompanions[i].CompanionData);
                    companionRewardInstances[i].InitializeCompanionRewardFirstInitialization(runtimeCompanions[i], true);
                }
            }

            companionsListsList.SentinelsDiscovered(companionDatas);

            confirmButton.interactable = false;
            fadeCanvasGroup.Fade(true);
            ReferenceSingleton<InputManager>.Instance.InitializeCompanionRewardJoystickInput(this);
        }

        /// <summary>
        /// Listens to the reward buttons: a picked card enables confirm.
        /// </summary>
        public void OnRewardButtonPressed(GameObject rewardButton)
        {
            confirmButton.interactable = true;
        }

        /// <summary>
        /// The chosen card raises its companion; the panel hides while the companion panel places
        /// it, or asks which one it replaces.
        /// </summary>
        public void OnConfirmButtonPressed()
        {
            fadeCanvasGroup.Fade(false);

            for (int i = 0; i < companionRewardInstances.Length; i++)
            {
                companionRewardInstances[i].GetComponent<CompanionRewardButton>().OnConfirmRewardButtonPressed();
            }
        }

        public void BackFromChooseSentinelToBeReplacedPanelPressed()
        {
            fadeCanvasGroup.Fade(true);
            ReferenceSingleton<InputManager>.Instance.InitializeCompanionRewardJoystickInput(this);
        }

        /// <summary>
        /// Listens to the companion panel once the new companion is in place.
        /// </summary>
        public void OnNewCompanionRewardChosenPositioned()
        {
            EndRewardState();
        }

        public void OnSkipCompanionRewardButtonPressed()
        {
            EndRewardState();
        }

        public void ShuffleCompanionButtonPressed()
        {
            // Set before GetReward so the incoming roll only swaps the cards.
            shuffleButtonUsed = true;
            shuffleButton.SetActive(false);
            confirmButton.interactable = false;
            StoreDice();
            currentCompanionReward.GetReward();
        }

        private void EndRewardState()
        {
            OnEndedCompanionRewardPanel.Raise();
            if (currentCompanionReward != null)
            {
                currentCompanionReward.JustShuffledCompanionData.Clear();
            }
            confirmButton.interactable = false;
            shuffleButtonUsed = false;
            StoreDice();

            fadeCanvasGroup.Fade(false, () => ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse());
        }

        private void StoreDice()
        {
            for (int i = 0; i < companionRewardInstances.Length; i++)
            {
                companionRewardInstances[i].StoreDice3DSpawned();
            }
        }
    }
}
