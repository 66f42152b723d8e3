/*
 * Fills a localized dialogue template with a localized input hint. When a joystick is in use the
 * hint is the inspect-press phrase, otherwise the right-click phrase. The imperative flag picks
 * the capitalized imperative variant of either one.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DicePreviewCustomDialogue", menuName = "Data/Dialogue/DicePreviewCustomDialogue", order = 0)]
    public class DicePreviewCustomDialogue : CustomDialogue
    {
        private const string rightClickID = "RightClick";
        private const string pressInspectID = "PressInspect";
        private const string touchHoldID = "TouchHold";

        private const string rightClickImperativeID = "RightClickWithUpperCaseAndImperative";
        private const string pressInspectImperativeID = "PressInspectWithUpperCaseAndImperative";
        private const string touchHoldWithmperativeID = "TouchHoldWithUpperCaseAndImperative";
        /// <summary>
        /// Set in the inspector; when true, the imperative variants are used for both joystick and
        /// mouse.
        /// </summary>
        [SerializeField] private bool imperative;

        public override string GetCustomDialogue(string dialogueID)
        {
            // The template for dialogueID is formatted with a single argument. If it has no {0},
            // the hint is dropped. A higher index such as {1} makes string.Format throw a
            // FormatException.
            return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(dialogueID),
                                 ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed ? imperative ? GetLocalizedString(pressInspectImperativeID) :
                                    GetLocalizedString(pressInspectID) : imperative ? GetLocalizedString(rightClickImperativeID) : GetLocalizedString(rightClickID));
        }

        private string GetLocalizedString(string id)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id);
        }
    }
}
