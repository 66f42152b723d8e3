/*
 * Runs start-up as one coroutine: it initializes graphics, audio and accessibility settings, waits
 * for isReadyToNextScene, runs game setup, then activates localization and waits for its table. It
 * then creates a hidden loading label, shows the analytics agreement panel only when no answer is
 * saved, waits for an answer and opens either the intro cutscene or the main menu.
 * OnReadyToNextScene and OnExitAnalyticsAgreementPanel are the signals that move it past its two
 * polling loops.
 */
using GalreNia.Events;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class Setup : ReferenceSingleton<Setup>
    {
        [Header("Managers")]
        [SerializeField] private GameInitializer gameInitializer = null;
        [SerializeField] AnalyticsManager analyticsManager = null; // KeepForReference
        [Header("Game Controller")]
        [SerializeField] private GameController gameController = null;
        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem = null;
        [Header("Components")]
        [SerializeField] private GraphicsSettings graphicsSettings = null;
        [SerializeField] private AudioSettings audioSettings = null;
        [SerializeField] private CanvasAccessibility canvasAccessibility = null;
        [Header("Agreement")]
        [SerializeField] private AnalyticsAgreementPanel analyticsAgreementPanel = null; // KeepForReference
        [SerializeField] private VoidEvent OnEnterAnalyticsAgreementPanel = null;
        [SerializeField] private GameObject[] enableGameObjectsForAgreement = null;
        [Header("Localization")]
        [SerializeField] private GameObject localizationManagerGameObject = null;
        [Header("Loading Prefab")]
        [SerializeField] private GameObject loadingPrefab = null;

        /// <summary>
        /// Public, so it can be set directly as well as through OnReadyToNextScene.
        /// </summary>
        public bool isReadyToNextScene = false;

        private bool isAgreementAnswered = false;
        /// <summary>
        /// Extra delay before leaving: 0 when the agreement was answered earlier, 1 second once the
        /// panel is closed in this session.
        /// </summary>
        private float waitAgreementAnswered = 0f;

        private IEnumerator Start()
        {
            graphicsSettings.Initialize(false);
            audioSettings.InitializeSounds();
            canvasAccessibility.Initialize(false);

            while (isReadyToNextScene == false)
            {
                yield return null;
            }
            gameInitializer.Setup();
            localizationManagerGameObject.SetActive(true);

            // The instance is checked first because its object was activated just above; && keeps
            // LocalizationTableLoaded from being read while the instance is missing.
            yield return new WaitUntil(() => ReferenceSingleton<LocalizationManager>.Instance && ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded);
            TextMeshProUGUI loading;
            loading = Instantiate(loadingPrefab, TransitionCanvas.Instance.transform).GetComponent<TextMeshProUGUI>();
            // The loading label starts fully transparent.
            loading.alpha = 0f;

            if (saveSystem.HasAgreementSaveKey())
            {
                isAgreementAnswered = true;
            }
            else
            {
                TransitionCanvas.Instance.GetComponent<FadeCanvasGroup>().Fade(false);
                yield return new WaitForSeconds(0.2f);
                enableGameObjectsForAgreement.SetActive(true);
                OnEnterAnalyticsAgreementPanel.Raise();
            }

            while (isAgreementAnswered == false)
            {
                yield return null;
            }

            yield return new WaitForSeconds(waitAgreementAnswered);
            Debug.Log("[KF Activity] LaunchingActivity: " + gameController.launchingActivity);

            // The intro cutscene plays only when no intro key is saved and no activity is
            // launching; otherwise the main menu opens.
            if (saveSystem.HasIntroductionCutsceneSaveKey() == false && gameController.launchingActivity == false)
            {
                gameController.GoToIntroCutscene();
            }
            else
            {
                gameController.GoToMainMenu();
            }
        }

        public void OnReadyToNextScene()
        {
            isReadyToNextScene = true;
        }

        /// <summary>
        /// Sets the one-second delay used after the answer and releases the wait loop in Start.
        /// </summary>
        public void OnExitAnalyticsAgreementPanel()
        {
            waitAgreementAnswered = 1f;
            isAgreementAnswered = true;
        }
    }
}
