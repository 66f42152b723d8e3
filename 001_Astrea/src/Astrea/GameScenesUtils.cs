/*
 * Maps the game's scenes to fixed build indices and names, and checks which scene is active by
 * comparing names. Indices 1 to 4 resolve to the splash screen, intro cutscene, main menu and
 * battle scene. The bootstrap scene has a name but no index here. Each Is... check reads the
 * active scene's name on every call, with no caching.
 */
using System;
using UnityEngine.SceneManagement;

namespace Astrea
{
    public static class GameScenesUtils
    {
        public const int SPLASH_SCREEN = 1;
        public const int INTRO_CUTSCENE = 2;
        public const int MAIN_MENU = 3;
        public const int BATTLE_SCENE = 4;

        public const string BOOTSTRAP_NAME = "Bootstrap";
        public const string SPLASH_SCREEN_NAME = "SplashScreen";
        public const string INTRO_CUTSCENE_NAME = "IntroCutscene";
        public const string MAIN_MENU_NAME = "MainMenu";
        public const string BATTLE_SCENE_NAME = "BattleScene";

        /// <summary>
        /// These compare exact name strings, so renaming a scene breaks its check until the
        /// matching constant is updated too.
        /// </summary>
        public static bool IsBootstrapScene() => SceneManager.GetActiveScene().name == BOOTSTRAP_NAME;
        public static bool IsBattleScene() => SceneManager.GetActiveScene().name == BATTLE_SCENE_NAME;
        public static bool IsSplashScreen() => SceneManager.GetActiveScene().name == SPLASH_SCREEN_NAME;
        public static bool IsMainMenu() => SceneManager.GetActiveScene().name == MAIN_MENU_NAME;
        public static bool IsIntroCutscene() => SceneManager.GetActiveScene().name == INTRO_CUTSCENE_NAME;

        /// <summary>
        /// Each index constant resolves to the scene name of the same scene; for example 4 gives
        /// "BattleScene".
        /// </summary>
        public static string GetSceneNameFromSceneIndex(int sceneIndex)
        {
            switch(sceneIndex)
            {
                case SPLASH_SCREEN:
                    return SPLASH_SCREEN_NAME;
                case INTRO_CUTSCENE:
                    return INTRO_CUTSCENE_NAME;
                case MAIN_MENU:
                    return MAIN_MENU_NAME;
                case BATTLE_SCENE:
                    return BATTLE_SCENE_NAME;
                // Any index without a constant, such as 0 or 5, throws an ArgumentException
                // instead of returning a name.
                default:
                    throw new ArgumentException(string.Format("Asked for SceneIndex:{0} but it isn't configure! Review this code!", sceneIndex));
            }
        }
    }
}
