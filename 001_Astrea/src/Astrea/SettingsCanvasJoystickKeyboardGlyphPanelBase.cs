/*
 * Shows the glyph panel only while a joystick is in use, by fading its CanvasGroup. Start waits
 * until the input manager has a joystick input module, plus one frame, before choosing visibility.
 * FadeIn does nothing without a joystick, but FadeOut always hides. The mouse-toggle callback
 * hides the panel on true and shows it on false. Language changes rebuild the glyph frame layout
 * one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class SettingsCanvasJoystickKeyboardGlyphPanelBase : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private RectTransform glyphsFrame;

        private IEnumerator Start()
        {
            yield return new WaitUntil(() => ReferenceSingleton<InputManager>.Instance.HasInputModuleForJoystick());

            // One extra frame after the module is ready before IsJoystickBeingUsed is read.
            yield return null;

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                fadeCanvasGroup.Fade();
            }
            else
            {
                fadeCanvasGroup.Fade(false);
            }
        }

        public void ForceRebuild()
        {
            // Deferred one frame, and skipped if the GameObject has been deactivated by then.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                if (gameObject.activeSelf)
                    LayoutRebuilder.ForceRebuildLayoutImmediate(glyphsFrame);
            });
        }
        
        public void FadeIn()
        {
            if(!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                return;

            fadeCanvasGroup.Fade();
        }

        public void FadeOut()
        {
            fadeCanvasGroup.Fade(false);
        }

        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            if (value)
            {
                fadeCanvasGroup.Fade(false);
            }
            else
            {
                fadeCanvasGroup.Fade();
            }
        }

        public void OnLanguageChanged()
        {
            ForceRebuild();
        }
    }
}
