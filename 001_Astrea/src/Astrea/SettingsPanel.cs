/*
 * Coordinates the settings sub-panels. Initialize sets up each panel, and the static flag makes
 * later calls visual-only for graphics and accessibility so settings are not applied again. On
 * first play the current values are saved without feedback. Apply saves every panel, then the
 * SaveSystem, and refreshes input glyphs. Revert restores each panel's cached values.
 */
using UnityEngine;

namespace Astrea
{
    public class SettingsPanel : MonoBehaviour
    {
        [SerializeField] private AudioSettings audioSettings;
        [SerializeField] private GraphicsSettings graphicsSettings;
        [SerializeField] private CanvasGameplay canvasGameplay;
        [SerializeField] private CanvasControls canvasControls;
        [SerializeField] private CanvasAccessibility canvasAccessibility;
        [SerializeField] private SaveSystem saveSystem;

        /// <summary>
        /// Static, so it stays true for the rest of the session even when new SettingsPanel
        /// instances are created.
        /// </summary>
        public static bool alreadyInitialized = false;

        /// <summary>
        /// Has no await, so it runs synchronously to the end.
        /// </summary>
        public async void Initialize()
        {
            bool onlyVisual = alreadyInitialized;
            
            graphicsSettings.Initialize(onlyVisual);
            audioSettings.InitializeSounds();
            canvasGameplay.Initialize();
            canvasControls.Initialize();
            canvasAccessibility.Initialize(onlyVisual);

            if (saveSystem.FirstTimePlaying())
            {
                SaveSettings(feedback: false);
            }

            alreadyInitialized = true;
        }

        /// <summary>
        /// Each panel stores its values first, and SaveSystem.SaveSettings runs last.
        /// </summary>
        private void SaveSettings(bool feedback)
        {
            graphicsSettings.SaveGraphicSetting();
            audioSettings.SaveAudioSetting();
            canvasGameplay.SaveSettings();
            canvasControls.SaveSettings();
            canvasAccessibility.SaveSettings();

            saveSystem.SaveSettings(feedback);
        }

        public void ApplyButtonPressed()
        {
            SaveSettings(feedback: true);
            ReferenceSingleton<InputManager>.Instance.ForceUpdateGlyphs();
        }

        public void RevertButtonPressed()
        {
            graphicsSettings.ResetGraphicSettings();
            audioSettings.ResetAudioSettings();
            canvasGameplay.ResetSettings();
            canvasControls.ResetSettings();
            canvasAccessibility.ResetSettings();
        }
    }
}
