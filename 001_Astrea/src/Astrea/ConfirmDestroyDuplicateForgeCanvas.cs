using GalreNia;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Base of the confirm popups shown after a die or face is chosen in the destroy, duplicate
    /// and forge panels: a cancel button and a confirm button over a fading canvas.
    /// </summary>
    public class ConfirmDestroyDuplicateForgeCanvas : MonoBehaviour
    {
        [Header("Confirm Canvas")]
        [SerializeField] protected FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] protected ZoomableInstance cancelButtonZoomableInstance;
        [SerializeField] protected ZoomableInstance confirmButtonZoomableInstance;

        protected InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        public ZoomableInstance CancelButtonZoomableInstance => cancelButtonZoomableInstance;
        public ZoomableInstance ConfirmButtonZoomableInstance => confirmButtonZoomableInstance;

        /// <summary>
        /// Called when the popup is taken from the pool: it starts hidden until a choice shows it.
        /// </summary>
        public void Initialize()
        {
            GetComponent<Canvas>().worldCamera = Camera.main;
            fadeCanvasGroup.Fade(false, null, 0f);
        }

        /// <summary>
        /// Hides the popup and gives the gamepad back to the dice panel, so another choice can be
        /// made.
        /// </summary>
        public virtual void CancelButton()
        {
            fadeCanvasGroup.Fade(false);
            inputManager.ToggleUpdateDicePreviewJoystickInput(true, true);
        }

        /// <summary>
        /// The choice is done: the popup fades out and returns to the pool.
        /// </summary>
        public virtual void ConfirmButton()
        {
            fadeCanvasGroup.Fade(false, () =>
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
            });
        }
    }
}
