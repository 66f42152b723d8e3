/*
 * Runs the demo's final victory screen, branching on whether the cellarius character is already
 * unlocked. If it is, Start shows the play-again and main-menu buttons and saves the end-of-run
 * data at once. Otherwise it shows a continue button, which opens the unlockables panel for that
 * character. The unlock itself happens when that panel's canvas has faded in. The unlockables
 * panel's continue button then saves again, reveals the play-again and main-menu buttons and
 * re-registers the panel with the input manager.
 */
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class FinalVictoryDemoPanel : MonoBehaviour
    {
        [Header("Components and Assets")]
        [SerializeField] private PlayerProgressionData playerProgressionData;
        [SerializeField] private Character cellarius;
        [SerializeField] private UnlockablesPanel unlockablesPanel;
        [SerializeField] private GameObject playAgainAndMainMenuButtonsHolder;
        [SerializeField] private FadeCanvasGroup continueButtonFadeCanvasGroup;
        [SerializeField] private ZoomableInstance wishlistButton;
        [SerializeField] private ZoomableInstance discordButton;
        [SerializeField] private SaveSystem saveSystem;
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private VictoryDefeatAnalytics victoryDefeatAnalytics;

        #region Properties
        public GameObject PlayAgainAndMainMenuButtonsHolder => playAgainAndMainMenuButtonsHolder;
        public FadeCanvasGroup ContinueButtonFadeCanvasGroup => continueButtonFadeCanvasGroup;
        public ZoomableInstance WishlistButton => wishlistButton;
        public ZoomableInstance DiscordButton => discordButton;
        #endregion

        private void Start()
        {
            // The unlock flag decides which of the two button groups is active, so exactly one of
            // them shows.
            playAgainAndMainMenuButtonsHolder.SetActive(cellarius.CharacterProgression.CharacterUnlocked);
            continueButtonFadeCanvasGroup.gameObject.SetActive(!cellarius.CharacterProgression.CharacterUnlocked);

            ReferenceSingleton<InputManager>.Instance.InitializeFinalVictoryDemoPanel(this, cellarius.CharacterProgression.CharacterUnlocked);
            if (cellarius.CharacterProgression.CharacterUnlocked)
            {
                EndOFTheRunSaving();
            }

        }

        /// <summary>
        /// Run-end analytics are recorded only when an agreement key exists and LoadAgreement
        /// returns true. The sentinel warning is flagged only when the run had companions and the
        /// warning is not disabled. StoreCachedFile comes after all the other save calls.
        /// </summary>
        private void EndOFTheRunSaving()
        {
            // Delete and store save.
            saveSystem.DeleteRunSeedSave(true);

            if (saveSystem.HasAgreementSaveKey())
            {
                if (saveSystem.LoadAgreement())
                {
                    victoryDefeatAnalytics.RunEndedAnalytics(true, 0, 0, 0, false);
                }
            }

            // Sentinel tutorial data.
            if (!ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DisableSentinelDiceTutorialRunWarning && currentCompanions.RuntimeCompanions.Count > 0)
            {
                saveSystem.SaveSentinelTutorialWarningPlayed(true);
            }

            // Set as played demo in player prefs.
            playerProgressionData.SetFirstTimePlayedDemo();

            saveSystem.StoreCachedFile();
        }

        public void ContinueButtonPressed()
        {
            unlockablesPanel.InitializeCharacterUnlockedOnly(cellarius);
            continueButtonFadeCanvasGroup.Fade(false);
        }

        public void FadeInUnlockablesPanelCanvasEnded()
        {
            // The character is unlocked here, once the unlockables canvas has faded in, and before
            // the end-of-run save.
            playerProgressionData.UnlockCharacter(cellarius, true);
            EndOFTheRunSaving();
        }

        /// <summary>
        /// FadeInUnlockablesPanelCanvasEnded also calls EndOFTheRunSaving, so on the continue path
        /// the save steps run twice.
        /// </summary>
        public void OnDemoUnlockablesPanelContinueButtonPressed()
        {
            EndOFTheRunSaving();
            playAgainAndMainMenuButtonsHolder.SetActive(true);
            ReferenceSingleton<InputManager>.Instance.InitializeFinalVictoryDemoPanel(this, cellarius.CharacterProgression.CharacterUnlocked);

            
        }
    }
}
