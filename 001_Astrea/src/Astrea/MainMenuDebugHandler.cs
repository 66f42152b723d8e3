/*
 * Gives the main menu keyboard shortcuts for debugging. They open debug panels, toggle the in-game
 * console and Graphy through bool events, and edit tutorial, save, progression and achievement
 * data. Awake decides once, from the GameController build flags, whether the debug object is
 * destroyed. Update then polls the keys every frame. Most shortcuts need Left Control and Left
 * Shift held while a function key is pressed; F2 needs only Left Control.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    public class MainMenuDebugHandler : MonoBehaviour
    {
        [Header("Assets")] [SerializeField] private BoolEvent OnToggleInGameDebugConsole;

        [SerializeField] private BoolEvent OnToggleGraphy;

        [SerializeField] private SaveSystem saveSystem;

        [SerializeField] private GameController gameController;

        [SerializeField] private GameObject gameObjectToDestroyOnDemo;

        [SerializeField] private PlayerProgressionData playerProgressionData;

        [SerializeField] private Character cellariusCharacter;

        [SerializeField] private GameObject effectsAndActionsDescriptionDebugGameObject;

        [SerializeField] private GameObject sfxMixingDebugGameObject;

        [SerializeField] private GameObject runModifiersDebugGameObject;

        /// <summary>
        /// Each flag flips on every matching key press and is sent as the new value, so the first
        /// press raises true; it counts presses here and does not read the state of whatever
        /// listens to the event.
        /// </summary>
        private bool inGameDebugConsoleOpened; //false if closed, true if opened
        private bool graphyOpened; //false if closed, true if opened

        private void Awake()
        {
            // Release builds with debug keep the object and skip the demo checks below.
            if (gameController.IsReleaseBuildWithDebug)
            {
                return;
            }

            // A demo or non-debug build destroys the object unless it is an event demo with debug.
            // For example, a normal demo leaves through the first branch, while an event demo
            // keeps the object only when IsEventDemoWithDebug is set.
            if (gameController.IsDemo || !Debug.isDebugBuild)
            {
                if (!gameController.IsEventDemo)
                {
                    Destroy(gameObjectToDestroyOnDemo);
                    // Returning here stops the event-demo checks from running after the destroy
                    // call.
                    return;
                }

                if (!gameController.IsEventDemoWithDebug)
                {
                    Destroy(gameObjectToDestroyOnDemo);
                }
            }
        }

        private void Update()
        {
            // GetKeyDown is true only on the frame F1 goes down while the modifiers are held, so
            // holding the keys triggers once. This class only switches on the panels for F1, F6
            // and F10 and never switches them off.
            if (Input.GetKeyDown(KeyCode.F1) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
            {
                runModifiersDebugGameObject.SetActive(true);
            }

            // F2 is the one shortcut that does not need Left Shift.
            if (Input.GetKeyDown(KeyCode.F2) && Input.GetKey(KeyCode.LeftControl))
            {
                inGameDebugConsoleOpened = !inGameDebugConsoleOpened;
                OnToggleInGameDebugConsole.Raise(inGameDebugConsoleOpened);
            }

            // F3 and F4 clear and set the played-tutorial flag through the save system, and F5
            // deletes the save file.
            if (Input.GetKeyDown(KeyCode.F3) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
            {
                saveSystem.DeletePlayedTutorial();
            }

            if (Input.GetKeyDown(KeyCode.F4) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
            {
                saveSystem.SetPlayedTutorial();
            }

            if (Input.GetKeyDown(KeyCode.F5) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
            {
                saveSystem.DeleteFile();
            }

            if (Input.GetKeyDown(KeyCode.F6) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
            {
                sfxMixingDebugGameObject.SetActive(true);
            }

            // The progression and achievement shortcuts are skipped in any demo build.
            if (!gameController.IsDemo)
            {
                if (Input.GetKeyDown(KeyCode.F7) && Input.GetKey(KeyCode.LeftControl) &&
                    Input.GetKey(KeyCode.LeftShift))
                {
                    // Each progression change is followed by a return to the main menu.
                    playerProgressionData.EraseStatistics();
                    gameController.GoToMainMenu();
                }

                if (Input.GetKeyDown(KeyCode.F8) && Input.GetKey(KeyCode.LeftControl) &&
                    Input.GetKey(KeyCode.LeftShift))
                {
                    playerProgressionData.UnlockAllProgression();
                    gameController.GoToMainMenu();
                }

                if (Input.GetKeyDown(KeyCode.F9) && Input.GetKey(KeyCode.LeftControl) &&
                    Input.GetKey(KeyCode.LeftShift))
                {
                    playerProgressionData.EraseAllProgression();
                    gameController.GoToMainMenu();
                }

                if (Input.GetKeyDown(KeyCode.F11) && Input.GetKey(KeyCode.LeftControl) &&
                    Input.GetKey(KeyCode.LeftShift))
                {
                    // Local achievements are always locked. Steam ones are locked only when
                    // SteamManager reports it is initialized, so this shortcut still works without
                    // Steam.
                    playerProgressionData.AchievementsList.LockAllAchievementsNoSteam();

                    if (SteamManager.Initialized)
                    {
                        playerProgressionData.AchievementsList.LockAllAchievementsSteam();
                    }
                }
            }

            if (Input.GetKeyDown(KeyCode.F10) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
            {
                effectsAndActionsDescriptionDebugGameObject.SetActive(true);
            }

            if (Input.GetKeyDown(KeyCode.F12) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
            {
                // Same toggle pattern as the console: the local flag flips and the new value is
                // raised.
                graphyOpened = !graphyOpened;
                OnToggleGraphy.Raise(graphyOpened);
            }
        }
    }
}
