/*
 * Handles a button that reopens the dice-pool panel from the search panel. On show it stores the
 * inventory data it was given. On click it raises that data through the event asset. While a
 * joystick is in use it skips fading its canvas group.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    public class UnhideButtonToSearchDicePanel : MonoBehaviour
    {
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private PlayerDiceInventoryDataEvent playerDiceInventoryDataEvent;
        /// <summary>
        /// Stays null until OnShowChooseDiceOnPoolCanvas runs, and the click handler does nothing
        /// while it is null.
        /// </summary>
        private PlayerDiceInventoryData data = null;

        public void OnShowChooseDiceOnPoolCanvas(PlayerDiceInventoryData playerDiceInventoryData)
        {
            // The data is stored before the joystick check, so the go-back click works even when
            // the fade was skipped.
            data = playerDiceInventoryData;
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            fadeCanvasGroup.Fade(false);
        }

        /// <summary>
        /// Raises the event with the most recently stored data. Repeated clicks raise it again with
        /// the same object.
        /// </summary>
        public void OnClickGoBackToPoolCanvas()
        {
            if (data == null)
            {
                return;
            }
            playerDiceInventoryDataEvent.Raise(data);
        }

        /// <summary>
        /// Calls Fade(true), while the show handler calls Fade(false). It applies the same joystick
        /// guard as the show handler.
        /// </summary>
        public void OnHideSearchDiceOnPoolCanvasWithoutAfterFadeAction()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            fadeCanvasGroup.Fade(true);
        }
    }
}
