/*
 * Handles the inspect mode a gamepad opens on a shop or compendium companion reward.
 * OnDetailButtonUp enters the mode and sets dicePreviewOrSentinelEffectsOn. While that flag is
 * set, DetailButtonInput steps the previewed level with the shoulder buttons and leaves through
 * DisableInspect on the cancel button. Entering and leaving raise mirrored BoolEvents that show or
 * hide button glyphs, with a separate set used when compendium is true. Because this is a
 * ScriptableObject asset, the flag is shared by every user of the same asset.
 */
using NaughtyAttributes;
using System;
using UnityEngine;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShopRewardCompanionPreviewJoystickInput", menuName = "Data/Input/ShopRewardCompanionPreviewJoystickInput", order = 0)]
    public class ShopRewardCompanionPreviewJoystickInput : ScriptableObject
    {
        /// <summary>
        /// Each event is raised with opposite values on enter (OnDetailButtonUp) and on leave
        /// (DisableInspect). OnToggleInspectModeShopReward is true while inspecting, and the glyph
        /// events are false.
        /// </summary>
        [SerializeField] BoolEvent OnToggleSkipLeaveButtonGlyphs;
        [SerializeField] BoolEvent OnToggleInspectModeShopReward;
        [SerializeField] BoolEvent OnToggleRingOrbitMenuCompendiumGlyphs;
        [SerializeField] BoolEvent OnToggleSwitchBetweenDiceCompanionButtonGlyphs;

        InputManager inputManager { get { return ReferenceSingleton<InputManager>.Instance; } }
        /// <summary>
        /// Not serialized, so it is not saved into the asset; NaughtyAttributes shows it in the
        /// inspector.
        /// </summary>
        [NonSerialized, ShowNonSerializedField]
        bool dicePreviewOrSentinelEffectsOn;
        /// <summary>
        /// While inspecting, returns true on every call, so the caller takes no other action.
        /// Otherwise it returns true only when the inspect button opened a preview.
        /// showingCompanion chooses between the companion's unit-effects input and the dice preview
        /// input.
        /// </summary>
        public bool DetailButtonInput(ZoomableInstance zoomableInstance, bool showingCompanion, bool compendium = false)
        {
            if (dicePreviewOrSentinelEffectsOn)
            {
                // Requires the highlighted instance to have a CompanionRewardInstance whose
                // CompanionInitializer carries a UnitEffectsJoystickInput.
                CompanionRewardInstance companionRewardInstance = zoomableInstance.GetComponent<CompanionRewardInstance>();
                UnitEffectsJoystickInput unitEffectsJoystickInput = companionRewardInstance.CompanionInitializer.GetComponent<UnitEffectsJoystickInput>();

                if (inputManager.GetLeftShoulderButtonUp())
                {
                    // Level stepping is bounded to 0..GetMaxLevel(). At a bound the press does
                    // nothing and falls through to the cancel check.
                    if (companionRewardInstance.CurrentLevel > 0)
                    {
                        // Input is disabled before the level changes and re-enabled one frame
                        // later through the shared coroutine handler, not within this call.
                        unitEffectsJoystickInput.DisableInput();
                        companionRewardInstance.PreviousLevelPreview();
                        InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, () =>
                        {

                            // The companion view re-enables unit effects only when the unit has
                            // detail. The dice view with detail re-enables using the companion's
                            // dice preview input if there is one, otherwise it toggles the input
                            // manager's dice preview update off and on. Without detail, it
                            // disables unit effects and toggles the companion's dice preview
                            // update instead.
                            if (showingCompanion)
                            {
                                if (unitEffectsJoystickInput.UnitHasDetail)
                                {
                                    unitEffectsJoystickInput.EnableInput(null);
                                }
                            }
                            else
                            {
                                if (unitEffectsJoystickInput.UnitHasDetail)
                                {
                                    if (unitEffectsJoystickInput.DicePreviewJoystickInputCompanion != null)
                                    {
                                        unitEffectsJoystickInput.EnableInput(unitEffectsJoystickInput.DicePreviewJoystickInputCompanion);
                                    }
                                    else
                                    {
                                        DicePreview dp = zoomableInstance.GetComponent<DicePreview>();
                                        inputManager.ToggleUpdateDicePreviewJoystickInput(false, false);
                                        inputManager.ToggleUpdateDicePreviewJoystickInput(true, false);
                                    }
                                }
                                else
                                {
                                    if (unitEffectsJoystickInput.DicePreviewJoystickInputCompanion != null)
                                    {
                                        unitEffectsJoystickInput.DisableInput();
                                        unitEffectsJoystickInput.DicePreviewJoystickInputToggleUpdateDicePreview();
                                    }
                                    else
                                    {
                                        inputManager.ToggleUpdateDicePreviewJoystickInput(false, false);
                                        inputManager.ToggleUpdateDicePreviewJoystickInput(true, false);
                                    }
                                }
                            }
                        });
                        // Returning here skips the cancel check for this frame.
                        return true;
                    }
                }
                else if (inputManager.GetRightShoulderButtonUp())
                {
                    if (companionRewardInstance.CurrentLevel < companionRewardInstance.GetMaxLevel())
                    {
                        unitEffectsJoystickInput.DisableInput();
                        companionRewardInstance.NextLevelPreview();
                        InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, () =>
                        {
                            // Same re-enable steps as the previous-level branch.
                            if (showingCompanion)
                            {
                                if (unitEffectsJoystickInput.UnitHasDetail)
                                {
                                    unitEffectsJoystickInput.EnableInput(null);
                                }
                            }
                            else
                            {
                                if (unitEffectsJoystickInput.UnitHasDetail)
                                {
                                    if (unitEffectsJoystickInput.DicePreviewJoystickInputCompanion != null)
                                    {
                                        unitEffectsJoystickInput.EnableInput(unitEffectsJoystickInput.DicePreviewJoystickInputCompanion);
                                    }
                                    else
                                    {
                                        DicePreview dp = zoomableInstance.GetComponent<DicePreview>();
                                        inputManager.ToggleUpdateDicePreviewJoystickInput(false, false);
                                        inputManager.ToggleUpdateDicePreviewJoystickInput(true, false);
                                    }
                                }
                                else
                                {
                                    if (unitEffectsJoystickInput.DicePreviewJoystickInputCompanion != null)
                                    {
                                        unitEffectsJoystickInput.DisableInput();
                                        unitEffectsJoystickInput.DicePreviewJoystickInputToggleUpdateDicePreview();
                                    }
                                    else
                                    {
                                        inputManager.ToggleUpdateDicePreviewJoystickInput(false, false);
                                        inputManager.ToggleUpdateDicePreviewJoystickInput(true, false);
                                    }
                                }
                            }
                        });
                        return true;
                    }
                }
                // Cancel is checked only when no level step happened this frame.
                if (inputManager.GetConfirmCanceInspectOrPlayButtonUp())
                {
                    DisableInspect(showingCompanion, compendium, companionRewardInstance, unitEffectsJoystickInput);
                }
                return true;
            }
            else
            {
                if (inputManager.GetInspectButtonUp())
                {
                    if (OnDetailButtonUp(zoomableInstance, showingCompanion, compendium))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Undoes OnDetailButtonUp step by step. It turns unit effects input off if the unit has
        /// detail, turns dice preview off when not on the companion view, and clears the flag. It
        /// then raises the glyph events with the opposite values and moves the highlight back to
        /// the companion's ZoomableInstance.
        /// </summary>
        public void DisableInspect(bool showingCompanion, bool compendium, CompanionRewardInstance companionRewardInstance, UnitEffectsJoystickInput unitEffectsJoystickInput)
        {
            companionRewardInstance.FadeArrowJoystickGlyphs(false);
            if (unitEffectsJoystickInput.UnitHasDetail)
            {
                unitEffectsJoystickInput.DisableInput();
            }
            if (!showingCompanion)
            {
                inputManager.DisableDicePreviewJoystickInput(false);
            }
            dicePreviewOrSentinelEffectsOn = false;
            if (!compendium)
            {
                inputManager.UpperHUDJoystickInput.SetPreviewOn(false);
                inputManager.UpperHUDJoystickInput.OnToggleUpperHUDJoystickGlyphEvent.Raise(true);
                OnToggleSkipLeaveButtonGlyphs.Raise(true);
                OnToggleInspectModeShopReward.Raise(false);
                OnToggleSwitchBetweenDiceCompanionButtonGlyphs.Raise(true);
            }
            else
            {
                OnToggleRingOrbitMenuCompendiumGlyphs.Raise(true);
                OnToggleSwitchBetweenDiceCompanionButtonGlyphs.Raise(true);
            }
            inputManager.MoveToNextZoomableInstance(companionRewardInstance.GetComponent<ZoomableInstance>());
        }
        /// <summary>
        /// Only instances with a DicePreview can be inspected; for any other it returns false and
        /// leaves the flag untouched. Such instances also need a CompanionRewardInstance, which is
        /// read without a null check.
        /// </summary>
        public bool OnDetailButtonUp(ZoomableInstance zoomableInstance, bool showingCompanion, bool compendium = false)
        {
            DicePreview dicePreview = zoomableInstance.GetComponent<DicePreview>();
            if (dicePreview != null)
            {
                bool correctInitializer = false;
                CompanionRewardInstance companionRewardInstance = zoomableInstance.GetComponent<CompanionRewardInstance>();
                companionRewardInstance.FadeArrowJoystickGlyphs(true);
                UnitEffectsJoystickInput unitEffectsJoystickInput = companionRewardInstance.CompanionInitializer.GetComponent<UnitEffectsJoystickInput>();
                // The companion view drives the unit-effects input directly; the dice view
                // initializes the dice preview and passes the unit-effects input along.
                if (showingCompanion)
                {
                    correctInitializer = true;
                    if (unitEffectsJoystickInput.UnitHasDetail)
                    {
                        unitEffectsJoystickInput.EnableInput(null);
                    }
                }
                else
                {
                    inputManager.InitializeDicePreviewJoystickInput(false, dicePreview, true, null, false, unitEffectsJoystickInput, null, null);
                    correctInitializer = true;
                }
                // Both branches set correctInitializer, so this block runs whenever a DicePreview
                // was found.
                if (correctInitializer)
                {
                    if (!compendium)
                    {
                        inputManager.UpperHUDJoystickInput.SetPreviewOn(true);
                        inputManager.UpperHUDJoystickInput.OnToggleUpperHUDJoystickGlyphEvent.Raise(false);
                        OnToggleSkipLeaveButtonGlyphs.Raise(false);
                        OnToggleInspectModeShopReward.Raise(true);
                        OnToggleSwitchBetweenDiceCompanionButtonGlyphs.Raise(false);
                    }
                    else
                    {
                        OnToggleRingOrbitMenuCompendiumGlyphs.Raise(false);
                        OnToggleSwitchBetweenDiceCompanionButtonGlyphs.Raise(false);
                    }
                    // The highlight is faded with null while inspecting; DisableInspect moves it
                    // back.
                    inputManager.FadeHighlight(null);
                    dicePreviewOrSentinelEffectsOn = true;
                }
                return true;
            }
            return false;
        }
    }
}
