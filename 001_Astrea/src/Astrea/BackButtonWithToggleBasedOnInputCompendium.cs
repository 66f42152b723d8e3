/*
 * Lets the escape key click the compendium back button, but only while the compendium flag is set
 * and no joystick is in use. OnCompendiumButtonPressed and OnCompendiumBackButtonPressed set and
 * clear that flag. GoBack clicks the button and then clears the flag.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class BackButtonWithToggleBasedOnInputCompendium : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Button backButton;

        private bool isOnCompendium = false;

        public void OnEscapePress()
        {
            if (!isOnCompendium)
            {
                return;
            }

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;


            InvokeAlternatives.InvokeAfterFrame(this, delegate
            {
                backButton.onClick.Invoke();
            });
        }

        public void GoBack()
        {
            backButton.onClick?.Invoke();
            OnCompendiumBackButtonPressed();
        }

        public void OnCompendiumButtonPressed()
        {
            isOnCompendium = true;
        }

        public void OnCompendiumBackButtonPressed()
        {
            isOnCompendium = false;
        }
    }
}
