/*
 * Removes the debug tools in demo or non-debug builds unless an event demo with debug allows them,
 * and otherwise listens for key chords and a controller combo that toggle the debug panel, the
 * debug state view and Graphy. Each toggle flips a local bool and raises a BoolEvent with the new
 * value, so listeners receive open or closed rather than a bare toggle.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    public class DebugHandler : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private BoolEvent OnToggleDebug = null;
        [SerializeField] private BoolEvent OnToggleDebugState = null;
        [SerializeField] private BoolEvent OnToggleGraphy = null;
        [SerializeField] private GameController gameController = null;
        /// <summary>
        /// Object destroyed in Awake when this build may not show debug tools.
        /// </summary>
        [SerializeField] private GameObject gameObjectToDestroyOnDemo = null;

        // Flip Flops
        private bool debugOpened;
        private bool debugStateOpened;
        private bool graphyOpened;

        /// <summary>
        /// A release build with debug keeps everything. Otherwise, in a demo or non-debug build the
        /// object is destroyed unless it is an event demo with debug; for example, a demo that is
        /// an event demo with IsEventDemoWithDebug true keeps the debug object.
        /// </summary>
        private void Awake()
        {
            if (!gameController.IsReleaseBuildWithDebug)
            {
                if (gameController.IsDemo || !Debug.isDebugBuild)
                {
                    // Destroy if NOT EVENT DEMO
                    if (!gameController.IsEventDemo)
                    {
                        Destroy(gameObjectToDestroyOnDemo);
                        return;
                    }

                    // Destroy if EVENT DEMO and NOT WITH DEBUG
                    if (!gameController.IsEventDemoWithDebug)
                    {
                        Destroy(gameObjectToDestroyOnDemo);
                        return;
                    }
                }
            }
        }

        private void Start()
        {
            
        }

        private void Update()
        {
            // CTRL + SHIFT + F3 - Current Game State
            if (Input.GetKeyDown(KeyCode.F3) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
            {
                // Logs only the IsDemo flag from the game controller.
                Debug.Log(gameController.IsDemo);
            }

            // CTRL + SHIFT + F1 // BumperLeft + Start
            if (Input.GetKeyDown(KeyCode.F1) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) || ReferenceSingleton<InputManager>.Instance.GetLeftShoulderButtonHeld() && ReferenceSingleton<InputManager>.Instance.GetPlayButtonUp())
            {
                debugOpened = !debugOpened;
                OnToggleDebug.Raise(debugOpened);
            }

            // CTRL + SHIFT + F2
            if (Input.GetKeyDown(KeyCode.F2) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
            {
                debugStateOpened = !debugStateOpened;
                OnToggleDebugState.Raise(debugStateOpened);
            }

            // CTRL + SHIFT + F12 - Open/Close Graphy
            if (Input.GetKeyDown(KeyCode.F12) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift))
            {
                graphyOpened = !graphyOpened;
                OnToggleGraphy.Raise(graphyOpened);
            }
        }
    }
}
