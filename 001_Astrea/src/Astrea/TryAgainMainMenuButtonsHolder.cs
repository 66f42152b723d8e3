/*
 * Holds the try-again, new-run and main-menu zoomable buttons for other code to reach. Awake
 * builds a fixed array of only try-again and main menu, so new run can be reached only through its
 * property. GetAllActiveZoomableInstances builds a new array on each call. It filters those same
 * two buttons by their own active flag, in the order try again, then main menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class TryAgainMainMenuButtonsHolder:MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private ZoomableInstance tryAgainButton=default;
        [SerializeField] private ZoomableInstance newRunButton=default;
        [SerializeField] private ZoomableInstance mainMenuButton=default;
        
        /// <summary>
        /// Null until Awake runs. It holds exactly two entries, try again then main menu.
        /// </summary>
        ZoomableInstance[] zoomableInstances;

        public ZoomableInstance TryAgainButton => tryAgainButton;

        public ZoomableInstance NewRunButton => newRunButton;

        public ZoomableInstance MainMenuButton => mainMenuButton;

        private void Awake()
        {
            zoomableInstances = new[] {tryAgainButton, mainMenuButton};
        }

        public ZoomableInstance[] GetAllZoomableInstances()
        {
            return zoomableInstances;
        }
        
        /// <summary>
        /// activeSelf reads each button's own flag, not its parents' flags. With both active the
        /// result is [try again, main menu], with only main menu active it is [main menu], and with
        /// neither it is an empty array.
        /// </summary>
        public ZoomableInstance[] GetAllActiveZoomableInstances()
        {
            List<ZoomableInstance> zoomableInstancesList = new List<ZoomableInstance>();
            if (tryAgainButton.gameObject.activeSelf)
            {
                zoomableInstancesList.Add(tryAgainButton);
            }

            if (mainMenuButton.gameObject.activeSelf)
            {
                zoomableInstancesList.Add(mainMenuButton);
            }
            return zoomableInstancesList.ToArray();
        }
    }
}
