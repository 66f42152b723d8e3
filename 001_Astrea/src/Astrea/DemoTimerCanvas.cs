/*
 * Shows an elapsed demo timer once a battle scene loads. When that time reaches the configured
 * minutes, it resumes music, unpauses input, deletes the save file and returns to the main menu.
 * The first instance persists across scene loads and later copies destroy their own GameObject.
 * OnSceneLoaded arms the timer and shows the text, then Update accumulates time and runs the
 * reset.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Astrea
{
    public class DemoTimerCanvas : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private TextMeshProUGUI demoTimerText;

        [Header("Demo Time")]
        [SerializeField] private float demoMaxTimeMin = 1f;

        private float demoTimer;
        public static DemoTimerCanvas Instance;

        /// <summary>
        /// Gate for Update. It is set by any battle scene load and cleared when the limit is
        /// reached, so the next battle scene load starts counting again from zero.
        /// </summary>
        private bool enteredBattleSceneFirstTimeStartTimer = false;

        private void Awake()
        {
            if (!Instance)
            {
                Instance = this;
                DontDestroyOnLoad(this.gameObject);
            }
            else
            {
                Destroy(this.gameObject);
            }

            demoTimerText.alpha = 0;

            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            if (GameScenesUtils.IsBattleScene())
            {
                enteredBattleSceneFirstTimeStartTimer = true;
                demoTimerText.alpha = 1;
            }
        }

        private void Update()
        {
            if (!enteredBattleSceneFirstTimeStartTimer)
                return;

            // Unscaled delta keeps the timer running while Time.timeScale is 0, for example during
            // a pause.
            demoTimer += Time.unscaledDeltaTime;

            System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(demoTimer);
            // For example, 75.4 s becomes 1 min 15.4 s and is shown as "01:15".
            string timeText = timeSpan.ToString(@"mm\:ss");

            demoTimerText.text = "Demo Time Left: " + timeText;

            if (demoTimer >= demoMaxTimeMin * 60)
            {
                // Disarming first stops Update from repeating the reset on the following frames
                // while the menu loads.
                enteredBattleSceneFirstTimeStartTimer = false;

                demoTimer = 0;
                demoTimerText.alpha = 0;

                BackgroundMusic.instance.GameResume();
                ReferenceSingleton<InputManager>.Instance.SetPauseGame(false);
                ReferenceSingleton<AssetsReference>.Instance.SaveSystem.DeleteFile();
                ReferenceSingleton<AssetsReference>.Instance.GameController.GoToMainMenu();
            }
        }
    }
}
