/*
 * Supplies the text for one tutorial dialogue, swapping in a joystick-specific localized string
 * while a joystick is the active input.
 */
using GalreNia.TunerLibrary;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ClickOnShowDiceCustomDialogue", menuName = "Data/Dialogue/ClickOnShowDiceCustomDialogue")]
    public class ClickOnShowDiceCustomDialogue : CustomDialogue
    {
        private const string joystickID = "SentinelTutorialSeq1_3_1Joystick";
        private const string touchID = "SentinelTutorialSeq1_3_1Touch";

        #region CustomDialogueMethods

        public override string GetCustomDialogue(string dialogueID)
        {
            // With a joystick in use the dialogueID passed in is ignored and joystickID is always
            // looked up; otherwise the caller's dialogueID is localized as given.
            return ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed ? ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(joystickID) : ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(dialogueID);
        }
        #endregion
    }
}
