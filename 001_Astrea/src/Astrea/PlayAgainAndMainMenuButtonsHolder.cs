using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Class containing Play Again and Main Menu buttons
    /// </summary>
    public class PlayAgainAndMainMenuButtonsHolder : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private ZoomableInstance tryAgainButton;
        [SerializeField] private ZoomableInstance mainMenuButton;

        public ZoomableInstance[] GetAllZoomableInstances()
        {
            // A new array is built on each call, always ordered try again, then main menu.
            return new ZoomableInstance[] { tryAgainButton, mainMenuButton };
        }
    }
}
