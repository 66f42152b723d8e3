/*
 * Toggles a dice preview inspect mode for a shop reward from the gamepad. DetailButtonInput opens
 * it through Inspect on the inspect button when the highlighted instance has a DicePreview. While
 * dicePreviewOn is set, it returns true on every call and closes the mode through Disable on the
 * cancel button. Inspect and Disable raise mirrored events that hide or show the skip/leave
 * glyphs, the inspect-mode indicator and the upper HUD glyphs, and they switch the upper HUD
 * preview state.
 */
using Febucci.UI.Examples;
using NaughtyAttributes;
using System;
using UnityEngine;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShopRewardDicePreviewJoystickInput", menuName = "Data/Input/ShopRewardDicePreviewJoystickInput", order = 0)]
    public class ShopRewardDicePreviewJoystickInput : ScriptableObject
    {
        [SerializeField] BoolEvent OnToggleSkipLeaveButtonGlyphs;
        [SerializeField] BoolEvent OnToggleInspectModeShopReward;
        /// <summary>
        /// Not saved in the asset and shared by every user of it; DicePreviewOn exposes it
        /// read-only.
        /// </summary>
        [NonSerialized, ShowNonSerializedField]
        bool dicePreviewOn;
        public bool DicePreviewOn { get { return dicePreviewOn; } }
        InputManager inputManager { get { return ReferenceSingleton<InputManager>.Instance; } }

        public bool DetailButtonInput(ZoomableInstance zoomableInstance)
        {
            if (dicePreviewOn)
            {
                if (inputManager.GetConfirmCanceInspectOrPlayButtonUp())
                {
                    Disable();
                }
                return true;
            }
            else
            {
                if (inputManager.GetInspectButtonUp())
                {
                    if (Inspect(zoomableInstance))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void Disable()
        {
            OnToggleSkipLeaveButtonGlyphs.Raise(true);
            OnToggleInspectModeShopReward.Raise(false);
            inputManager.DisableDicePreviewJoystickInput(false);
            dicePreviewOn = false;
            inputManager.UpperHUDJoystickInput.OnToggleUpperHUDJoystickGlyphEvent.Raise(true);
            inputManager.UpperHUDJoystickInput.SetPreviewOn(false);
        }
        /// <summary>
        /// Returns false and changes nothing when the instance has no DicePreview.
        /// </summary>
        public bool Inspect(ZoomableInstance zoomableInstance)
        {
            DicePreview dicePreview = zoomableInstance.GetComponent<DicePreview>();
            if (dicePreview != null)
            {
                OnToggleSkipLeaveButtonGlyphs.Raise(false);
                OnToggleInspectModeShopReward.Raise(true);
                inputManager.InitializeDicePreviewJoystickInput(false, dicePreview, true, null, false, null, null, null);
                dicePreviewOn = true;
                inputManager.UpperHUDJoystickInput.SetPreviewOn(true);
                inputManager.UpperHUDJoystickInput.OnToggleUpperHUDJoystickGlyphEvent.Raise(false);
                return true;
            }
            return false;
        }
    }
}
