/*
 * Opens a TMP dropdown for joystick or gamepad input, and keeps this component enabled only while
 * the list is open. Initialize opens the list, selects its first item and fades the input
 * highlight. Update then waits for a select or cancel release. That release, or a call to
 * HideAndDisableInputDropdown, clears the selection, passes focus to the next zoomable instance
 * and disables the component.
 */
namespace GalreNia
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using TMPro;
    using Astrea;

    public class DropdownJoystickInput : MonoBehaviour
    {
        private TMP_Dropdown tmpDropdown;
        private InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        public void Initialize(TMP_Dropdown tmpDropdown)
        {
            this.tmpDropdown = tmpDropdown;
            // Passing no event data to OnSubmit opens the list, just as a submit press would.
            tmpDropdown.OnSubmit(null);

            Toggle[] children = tmpDropdown.GetComponentsInChildren<Toggle>();

            // Enabling the component is what lets Update start watching for the closing button
            // release.
            enabled = true;

            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                EventSystem.current.SetSelectedGameObject(children.First().gameObject);

                if (children.Length == 1)
                {
                    // With only one item, navigation is turned off so that directional input
                    // cannot move the selection away from it.
                    children.First().navigation = new Navigation() { mode = Navigation.Mode.None };
                }
            });

            inputManager.FadeHighlight();
        }

        private void Update()
        {
            if (inputManager.GetSelectButtonUp()||inputManager.GetCancelButtonUp())
            {
                DisableDropdownInput();
            }
        }

        private void DisableDropdownInput()
        {
            EventSystem.current.SetSelectedGameObject(null);
            inputManager.MoveToNextZoomableInstance(tmpDropdown.GetComponent<ZoomableInstance>());

            enabled = false;
        }

        public void HideAndDisableInputDropdown()
        {
            // Unity's null check also treats a destroyed dropdown as missing, so Hide is skipped
            // but focus is still handed on.
            if (tmpDropdown)
            {
                tmpDropdown.Hide();
            }

            DisableDropdownInput();
        }
    }
}
