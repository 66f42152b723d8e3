/*
 * Base for hint panels that fill a fixed row of JoystickKeyboardGlyph slots from an array of
 * InputStringEnum values and fade the row in or out. Subclasses call OnFadeCanvasGroup and
 * PopulateJoystickKeyboardGlyphPanel from their own handlers. They pass either the shared select,
 * inspect and inspect-cancel arrays declared here or arrays of their own. Action names are read
 * from the InputManager singleton on each access.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Astrea
{
    public class JoystickKeyboardGlyphPanelBase : MonoBehaviour
    {
        /// <summary>
        /// Select, Cancel, Play and Inspect map directly to an action. The other values pair an
        /// action's binding with a different label id.
        /// </summary>
        public enum InputStringEnum
        {
            Select,
            Cancel,
            Play,
            Inspect,
            InspectCancel,
            CancelBack,
            Hide,
            Unhide,
            ShowDiceOrSentinel
        }

        [Header("Components")]
        [SerializeField] private JoystickKeyboardGlyph[] joystickKeyboardGlyphs;
        [SerializeField] protected FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] protected RectTransform glyphsFrameRectTransform;

        [Header("Joystick Keyboard Glyphs Datas")]
        [SerializeField] protected InputStringEnum[] selectInputStrings;
        [SerializeField] protected InputStringEnum[] inspectInputStrings;
        [SerializeField] protected InputStringEnum[] inspectCancelInputStrings;

        private bool initialized;

        private string selectString => ReferenceSingleton<InputManager>.Instance.SelectString;
        private string cancelString => ReferenceSingleton<InputManager>.Instance.CancelString;
        private string playString => ReferenceSingleton<InputManager>.Instance.PlayString;
        private string inspectString => ReferenceSingleton<InputManager>.Instance.InspectString;

        /// <summary>
        /// The call is skipped when alpha already sits exactly at the target, 1 or 0. Any other
        /// alpha, such as one mid-fade, still calls OnFade.
        /// </summary>
        protected void OnFadeCanvasGroup(bool toggle)
        {
            //No need to call the function.
            if(toggle)
            {
                if(fadeCanvasGroup.CanvasGroupAlpha == 1f) return;
            }
            else
            {
                if(fadeCanvasGroup.CanvasGroupAlpha == 0f) return;
            }

            fadeCanvasGroup.OnFade(toggle);
        }

        /// <summary>
        /// Slot i takes entry i of the array. With four slots and two entries, slots 0 and 1 are
        /// shown and initialized and slots 2 and 3 are hidden; entries beyond the slot count are
        /// ignored. InspectCancel uses the inspect binding with the cancel string as label id.
        /// CancelBack, Hide and Unhide use the cancel binding with Back, Hide or Unhide as label
        /// id. ShowDiceOrSentinel uses the play binding with showDiceSentinelID.
        /// </summary>
        protected void PopulateJoystickKeyboardGlyphPanel(InputStringEnum[] inputStringEnums,
        string showDiceSentinelID = "")
        {
            for(int i = 0; i < joystickKeyboardGlyphs.Length; i++)
            {
                if(i < inputStringEnums.Length)
                {
                    joystickKeyboardGlyphs[i].SetActiveGlyph(true);
                    if(inputStringEnums[i] == InputStringEnum.InspectCancel)
                    {
                        joystickKeyboardGlyphs[i].InitializeExternalUsingAnotherText(inspectString, cancelString);
                    }
                    else if(inputStringEnums[i] == InputStringEnum.CancelBack)
                    {
                        joystickKeyboardGlyphs[i].InitializeExternalUsingAnotherText(cancelString, "Back");
                    }
                    else if(inputStringEnums[i] == InputStringEnum.Hide)
                    {
                        joystickKeyboardGlyphs[i].InitializeExternalUsingAnotherText(cancelString, "Hide");
                    }
                    else if(inputStringEnums[i] == InputStringEnum.Unhide)
                    {
                        joystickKeyboardGlyphs[i].InitializeExternalUsingAnotherText(cancelString, "Unhide");
                    }
                    else if(inputStringEnums[i] == InputStringEnum.ShowDiceOrSentinel)
                    {
                        joystickKeyboardGlyphs[i]
                        .InitializeExternalUsingAnotherText(playString, showDiceSentinelID);
                    }
                    else
                    {
                        joystickKeyboardGlyphs[i].InitializeExternal(GetInputString(inputStringEnums[i]));
                    }
                }
                else
                {
                    joystickKeyboardGlyphs[i].SetActiveGlyph(false);
                }
            }

            // The frame's layout is rebuilt through InvokeAfterFrame after every slot has been
            // updated, not inside the loop.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(glyphsFrameRectTransform);
            });
        }

        /// <summary>
        /// Only the four direct values have cases, and the rest return an empty string.
        /// PopulateJoystickKeyboardGlyphPanel handles those other values before its final branch,
        /// so they never reach this method from there.
        /// </summary>
        protected string GetInputString(InputStringEnum inputStringEnum)
        {
            switch (inputStringEnum)
            {
                case InputStringEnum.Select:
                    return selectString;
                case InputStringEnum.Cancel:
                    return cancelString;
                case InputStringEnum.Play:
                    return playString;
                case InputStringEnum.Inspect:
                    return inspectString;
            }
            return "";
        }
    }
}
