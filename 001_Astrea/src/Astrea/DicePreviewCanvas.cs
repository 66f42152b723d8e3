/*
 * Shows a single die in a standalone preview canvas and hides it again, switching the joystick
 * preview input on and off. Escape is ignored while a joystick is in use or the preview is hidden;
 * otherwise it raises the hide event instead of hiding directly.
 */
using UnityEngine;

namespace Astrea
{
    public class DicePreviewCanvas : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private DicePreview dicePreview;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        [Header("Events")]
        [SerializeField] private GalreNia.Events.VoidEvent OnHideDicePreviewEvent;

        public void OnShowDicePreview(Dice dice)
        {
            fadeCanvasGroup.Fade(true, null);
            dicePreview.gameObject.SetActive(true);
            dicePreview.Populate(dice);
            ReferenceSingleton<InputManager>.Instance.InitializeDicePreviewJoystickInput(true, dicePreview);
        }

        public void OnHideDicePreview()
        {
            fadeCanvasGroup.Fade(false, null);
            // Returns the 3D die to the pool before the preview is deactivated.
            dicePreview.StoreDice3DSpawned();
            dicePreview.gameObject.SetActive(false);
            ReferenceSingleton<InputManager>.Instance.DisableDicePreviewJoystickInput(true);
        }

        public void OnEscapePressListener()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            if (!dicePreview.gameObject.activeSelf)
            {
                return;
            }

            OnHideDicePreviewEvent.Raise();
        }
    }
}
