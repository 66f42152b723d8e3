/*
 * Drives the Bottled Aurora omen canvas. Showing it fades the canvas in, hands the canvas to the
 * input manager for joystick input and raises the glyph-panel event. Its buttons reroll the hand,
 * cancel through the dice rolling handler, or hide and unhide the inner panel. Reroll and cancel
 * fade the whole canvas out, while hide and unhide fade only the inner panel and swap which of the
 * two buttons is visible.
 */
using System.Collections.Generic;
using UnityEngine;
using GalreNia.Events;
using GalreNia.Variables;

namespace Astrea
{
    public class BottledAuroraOmenCanvas : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup = default;
        [SerializeField] private BattleActions.RerollAction rerollAction = default;
        [SerializeField] private GameObject hideButton = default;
        [SerializeField] private GameObject unhideButton = default;
        [SerializeField] private FadeCanvasGroup bottleAuroraOmenPanelFadeCanvasGroup = default;
        [Header("Joystick")]
        [SerializeField] private List<ZoomableInstance> bottledAuroraOmenZoomableInstances = default;

        [Header("Events")]
        [SerializeField] private VoidEvent OnShowHideGlyphPanel = default;

        /// <summary>
        /// These getters expose the buttons and zoomable entries to code holding this canvas, such
        /// as the input manager it is passed to on show.
        /// </summary>
        public GameObject HideButton => hideButton;
        public GameObject UnhideButton => unhideButton;
        public List<ZoomableInstance> BottledAuroraOmenZoomableInstances => bottledAuroraOmenZoomableInstances;

        public void OnShowBottledAuroraCanvas()
        {
            // The object is activated before fading so the fade-in is visible.
            fadeCanvasGroup.gameObject.SetActive(true);
            fadeCanvasGroup.Fade(true);
            ReferenceSingleton<InputManager>.Instance.InitializeBottleAuroraJoystickInput(this);
            OnShowHideGlyphPanel.Raise();
        }

        /* Reroll Hand Button */
        public void RerollHandButtonPressed()
        {
            rerollAction.RerollHandOmenCast();
            // The canvas only fades out here and stays active; the next show call activates it
            // again anyway.
            fadeCanvasGroup.Fade(false);
        }

        /* Cancel Button */
        public void CancelButtonPressed()
        {
            ReferenceSingleton<DiceRollingHandler>.Instance.BottledAuroraCanceled();
            fadeCanvasGroup.Fade(false);
        }

        public void HideButtonPressed()
        {
            ToggleBottleAuroraCanvas(false);
        }

        public void UnhideButtonPressed()
        {
            ToggleBottleAuroraCanvas(true);
            // The glyph event is raised again only for joystick users, which matches
            // ToggleBottleAuroraCanvas skipping the button swap for them.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                OnShowHideGlyphPanel.Raise();
            }
        }

        private void ToggleBottleAuroraCanvas(bool value)
        {
            // With a joystick the hide and unhide buttons keep their state, and only the panel
            // fades.
            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                // When value is true (panel shown), Hide is visible and Unhide hidden; when false,
                // the reverse.
                hideButton.gameObject.SetActive(value);
                unhideButton.gameObject.SetActive(!value);
            }
            bottleAuroraOmenPanelFadeCanvasGroup.Fade(value);
        }
    }
}
