/*
 * Clicks a back button when escape is pressed, but only while the mod canvas is active and no
 * joystick is in use. OnEnterModCanvas and OnExitModCanvas set and clear that flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class BackButtonWithToggleBasedOnInputModCanvas : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] Button backButton;
    
        bool isModCanvas;

        public void OnEscapePress()
        {
            if (!isModCanvas)
                return;

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                return;
        
            // The click runs through InvokeAfterFrame on this component rather than in the same
            // call.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                backButton.onClick.Invoke();
            });
        }

        public void OnEnterModCanvas()
        {
            isModCanvas = true;
        }

        public void OnExitModCanvas()
        {
            isModCanvas = false;
        }
    }
}
