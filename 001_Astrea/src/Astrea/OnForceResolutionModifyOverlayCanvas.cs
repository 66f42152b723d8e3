/*
 * Keeps a persistent canvas drawn by the right camera on each scene. SetupOnSceneLoaded switches
 * the Canvas to screen-space-camera and subscribes to scene loads. Each load then binds
 * Camera.main in the bootstrap scene. In battle scenes it binds the dice preview camera and layer
 * 10 when that camera is set. Otherwise it binds the main camera reference and layer 5. The
 * sorting layer is set after every load.
 */
using AG.Client.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Astrea
{
    public class OnForceResolutionModifyOverlayCanvas : MonoBehaviour
    {
        /// <summary>
        /// Layer indexes assigned to this GameObject depending on which camera renders the canvas.
        /// </summary>
        private const int DICEPREVIEWLAYER = 10;
        private const int UILAYER = 5;

        [SerializeField] private bool autoSetup = false;

        private Canvas canvas;

        private void Awake()
        {
        }
        /// <summary>
        /// Must run before the scene loads it should react to, since canvas stays null until here
        /// and OnSceneLoaded uses it.
        /// </summary>
        public void SetupOnSceneLoaded()
        {
            canvas = GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;

            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (GameScenesUtils.IsBootstrapScene())
            {
                canvas.worldCamera = Camera.main;
            }
            else if (GameScenesUtils.IsBattleScene() && ReferenceSingleton<AssetsReference>.Instance.DicePreviewCameraReference.value != null)
            {
                Camera cam = ReferenceSingleton<AssetsReference>.Instance.DicePreviewCameraReference.value;

                canvas.worldCamera = cam;
                gameObject.layer = DICEPREVIEWLAYER;
            }
            else if (ReferenceSingleton<AssetsReference>.Instance.MainCameraReference.value != null)
            {
                Camera cam = ReferenceSingleton<AssetsReference>.Instance.MainCameraReference.value;

                canvas.worldCamera = cam;
                gameObject.layer = UILAYER;
            }

            // Set even when no camera branch matched, leaving the previous camera and layer in
            // place.
            canvas.sortingLayerName = "Overlay-DontDestroyOnLoad";
        }
    }
}
