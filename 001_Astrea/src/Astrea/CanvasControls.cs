/*
 * Runs the controls tab, choosing between mouse and keyboard-or-joystick input and showing the
 * matching ControlMapperManager category. Initialize locks the dropdown in battle scenes, gives it
 * a shorter option list on a Steam Deck, and loads the saved index. It also starts a coroutine
 * that switches InputManager once a joystick input module exists. A dropdown change only updates
 * the mapper view; SaveSettings writes the bindings and index, and ResetSettings reloads the
 * bindings and moves the dropdown back.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Localization;
using System.Collections.Generic;
using System.Collections;
using Steamworks;
using GalreNia;

namespace Astrea
{
    public class CanvasControls : MonoBehaviour
    {
        [Header("Save System")]
        [SerializeField]
        SaveSystem saveSystem;
        
        [Header("Components")]
        [SerializeField]
        GameObject lockedControlsIcon;
        [SerializeField]
        TMP_Dropdown dropDownLocalizer;
        [SerializeField]
        DropdownLocalizer controlsDropdownHandler;
        [SerializeField]
        Canvas controlsCanvas;
        [SerializeField]
        Transform horizontalButtonsTransform;
        
        [Header("Control Mapper")]
        [SerializeField]
        ControlMapperManager controlMapperManager;
        public ControlMapperManager ControlMapperManager { get { return controlMapperManager; } }

        [Header("Dropdown Options")]
        [SerializeField]
        List<LocalizedString> dropdownJoystickAndKeyboardAndMouse;
        [SerializeField]
        List<LocalizedString> dropdownJoystickAndMouse;


        /// <summary>
        /// Committed index, loaded from or written to SaveSystem; 0 when nothing was saved.
        /// </summary>
        int currentControlsIndex = 0;
        /// <summary>
        /// Pending choice set by OnValueChanged; 1 selects KeyboardOrJoystick and any other value
        /// selects Mouse.
        /// </summary>
        int cacheControlsIndex = 0;

        public void Initialize()
        {
            VerifyScene();

            // The Steam Deck check is made only when Steam has initialized; otherwise the keyboard
            // option list is used.
            if( SteamManager.Initialized && SteamUtils.IsSteamRunningOnSteamDeck())
            {
                controlsDropdownHandler.SetDroptdownOptions(dropdownJoystickAndMouse);
            }
            else
            {
                controlsDropdownHandler.SetDroptdownOptions(dropdownJoystickAndKeyboardAndMouse);
            }

            controlsDropdownHandler.Initialize();

            controlMapperManager.Initialize();
            LoadDropdown();
            // Switches the input mode from the saved index; OnValueChanged then sets the pending
            // index and refreshes the mapper view.
            ReferenceSingleton<CoroutineHandler>.Instance.Run(ChangeControlRoutine(currentControlsIndex));
            OnValueChanged(currentControlsIndex);
        }

        public void LoadDropdown(bool onlyVisual = false)
        {
            // With no saved key, the current index is kept.
            if (saveSystem.HasControlsSaveKey())
            {
                currentControlsIndex = saveSystem.LoadControls();
            }

            cacheControlsIndex = currentControlsIndex;

            // SetValueWithoutNotify leaves the dropdown's onValueChanged listeners uncalled;
            // assigning value calls them when the value changes.
            if (onlyVisual)
            {
                dropDownLocalizer.SetValueWithoutNotify(currentControlsIndex);
            }
            else
            {
                dropDownLocalizer.value = currentControlsIndex;
            }

            RefreshControlMapper();
        }

        void VerifyScene()
        {
            if (GameScenesUtils.IsBattleScene())
            {
                DeactivateControls();
            }
            else
            {
                ActivateControls();
            }
        }

        void ActivateControls()
        {
            dropDownLocalizer.interactable = true;
            lockedControlsIcon.SetActive(false);
        }

        void DeactivateControls()
        {
            dropDownLocalizer.interactable = false;
            lockedControlsIcon.SetActive(true);
        }

        public void RefreshControlMapper()
        {
            // Example: index 1 shows the KeyboardOrJoystick category; 0 or any other index shows
            // Mouse.
            if (cacheControlsIndex == 1)
            {
                controlMapperManager.RefreshControlMapper(ControlMapperManager.CategoryEnum.KeyboardOrJoystick);
            }
            else
            {
                controlMapperManager.RefreshControlMapper(ControlMapperManager.CategoryEnum.Mouse);
            }
        }

        public void SaveSettings()
        {
            // Commits the pending choice; InputManager itself is switched only by
            // ChangeControlRoutine, which Initialize starts.
            controlMapperManager.Save();
            currentControlsIndex = cacheControlsIndex;
            saveSystem.SaveControls(currentControlsIndex);
        }

        public void ResetSettings()
        {
            // Discards unsaved bindings, then redraws the icons for the pending category before
            // the dropdown is moved back to the saved index.
            controlMapperManager.Load();
            
            if (cacheControlsIndex == 1)
            {
                controlMapperManager.UpdateAllIconButtons(ControlMapperManager.CategoryEnum.KeyboardOrJoystick, false);
            }
            else
            {
                controlMapperManager.UpdateAllIconButtons(ControlMapperManager.CategoryEnum.Mouse, true);
            }
            if (currentControlsIndex != cacheControlsIndex)
            {
                dropDownLocalizer.value = currentControlsIndex;
            }
        }
        
        public void ControlsTabPressed()
        {
            controlsCanvas.gameObject.SetActive(true);
            controlsCanvas.enabled = true;
            controlMapperManager.Show();
            controlMapperManager.SetDefaultsButtonParent(horizontalButtonsTransform);
        }

        public void OtherTabPressed()
        {
            controlsCanvas.gameObject.SetActive(false);
            controlsCanvas.enabled = false;
            controlMapperManager.Hide();
        }

        public void OnValueChanged(int value)
        {
            cacheControlsIndex = value;
            RefreshControlMapper();
        }

        IEnumerator ChangeControlRoutine(int value)
        {
            // WaitUntil checks this once per frame until InputManager reports a joystick input
            // module.
            yield return new WaitUntil(() => ReferenceSingleton<InputManager>.Instance.HasInputModuleForJoystick());

            if (value == 1)
            {                
                ReferenceSingleton<InputManager>.Instance.ChangeToKeyboardOrJoystick();
            }
            else
            {                
                ReferenceSingleton<InputManager>.Instance.ChangeToMouse();
            }
        }
    }
}
