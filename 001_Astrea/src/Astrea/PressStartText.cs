/*
 * Sets the press-start prompt once at Start, and only if the localization table is already loaded.
 * With a joystick and Japanese as the current language, the text is just the PressAnyButton
 * string. Otherwise the PressStart string is used as a SmartFormat template. Its placeholder is
 * filled with the PressAnyButton string for a joystick, or with the localized click word for a
 * mouse.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    /// <summary>
    /// Class for controlling the press start text.
    /// </summary>
    public class PressStartText : MonoBehaviour
    {
        #region Inspector fields
        [SerializeField] private TextMeshProUGUI pressStarText;
        #endregion

        #region Unity Callback Methods
        private void Start()
        {
            // If the table is not loaded yet, the text keeps whatever content it already had.
            if(ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded)
            {
                SetLocalizedText();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the localized text.
        /// </summary>
        private void SetLocalizedText()
        {
            const string pressStartID = "PressStart";
            const string pressAnyButtonID = "PressAnyButton";

            // In this case no template is used; the whole label is replaced by the any-button
            // string.
            if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed && LanguagesIndexes.IsCurrentLanguageJapanese())
            {
                pressStarText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(pressAnyButtonID));
            }
            else
            {
                // Smart.Format puts the second argument into the template's first placeholder. A
                // template such as "Press {0}" becomes "Press " followed by the chosen input word.
                pressStarText.SetText
                (
                    Smart.Format
                    (
                        ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(pressStartID), 

                        ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed
                        ? 
                        ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(pressAnyButtonID)
                        :
                        ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedClick()
                    )
                );
            }
        }
        #endregion

        #region Events
        public void OnLocalizedTableLoaded()
        {
            //Invoke When Localization is Loaded
        }
        #endregion
    }
}
