/*
 * Holds the inspector-authored data for one button's tooltip: how its name and description are
 * looked up for localization, alignment flags, optional keyboard/joystick prompt action names, and
 * the effects and tags it lists. The name and description properties resolve their text on every
 * read through virtual methods, so subclasses can replace the lookup. CustomButtonNameData or
 * CustomButtonDescriptionData assets can also take over the localization step for a given key.
 * Interface hooks such as IsButtonClickable and CanShowButtonPrompt default to permissive values,
 * and subclasses can narrow them.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ButtonDescriptionData", menuName = "Data/UIDescriptionData/ButtonDescriptionData", order = 0)]
    public class ButtonDescriptionData : ScriptableObject
    {
        [Header("Alignment")]
        [SerializeField]
        private bool tooltipUpAlignment = true;
        [SerializeField]
        private bool tooltipCenterAlignment = false;

        /// <summary>
        /// NaughtyAttributes ShowIf/HideIf only change what the inspector shows: turning on
        /// ignoreNameLocalization hides the _N toggle and vice versa, but every field keeps its
        /// stored value.
        /// </summary>
        [Header("Name")]
        [SerializeField]
        [HideIf("ignoreName_NEnding")]
        private bool ignoreNameLocalization = false;
        [SerializeField]
        [ShowIf("ignoreNameLocalization")]
        private string nameWithoutLocalization = "";
        [SerializeField]
        [HideIf("ignoreNameLocalization")]
        private bool ignoreName_NEnding = false;

        /// <summary>
        /// Base localization key; the name key appends "_N" and the description key "_D" unless the
        /// matching ignore flag is set.
        /// </summary>
        [SerializeField]
        protected string buttonName = "";
        [SerializeField]
        private bool useDifferentIDForName = false;
        [SerializeField]
        [ShowIf("useDifferentIDForName")]
        private string differentIDForName = "";

        [SerializeField]
        private bool enableCustomButtonName = false;
        [SerializeField]
        [ShowIf("enableCustomButtonName")]
        private CustomButtonNameData customButtonNameData = null;

        [SerializeField]
        private bool ignoreNameLineBreakCheck = false;

        [Header("Description")]
        [SerializeField]
        [HideIf("ignoreDescription_DEnding")]
        private bool ignoreDescriptionLocalization = false;
        [SerializeField]
        [ShowIf("ignoreDescriptionLocalization")]
        private string descriptionWithoutLocalization = "";
        [SerializeField]
        [HideIf("ignoreDescriptionLocalization")]
        private bool ignoreDescription_DEnding = false;

        [SerializeField]
        private bool useDifferentIDForDescription = false;
        [SerializeField]
        [ShowIf("useDifferentIDForDescription")]
        private string differentIDForDescription = "";

        [SerializeField]
        private bool enableCustomButtonDescription = false;
        [SerializeField]
        [ShowIf("enableCustomButtonDescription")]
        private CustomButtonDescriptionData customButtonDescriptionData = null;

        [Header("Input")]
        [SerializeField]
        private bool buttonWithJoystickKeyboardPrompt = false;
        [SerializeField]
        [ShowIf("buttonWithJoystickKeyboardPrompt")]
        private string actionName = null;

        [SerializeField]
        private bool secondButtonWithJoystickKeyboardPrompt = false;
        [SerializeField]
        [ShowIf("secondButtonWithJoystickKeyboardPrompt")]
        private string secondActionName = null;

        [SerializeField]
        [ShowIf("buttonWithJoystickKeyboardPrompt")]
        private bool hideJoystickKeyboardPrompt = false;

        [Header("Joystick and Mouse")]
        [SerializeField]
        private bool enableCustomJoystickAndMountFormat = false;

        [Header("Effects and Tags")]
        [SerializeField]
        private Effect[] effects = new Effect[0];
        [SerializeField]
        private Tag[] tags = new Tag[0];
        [SerializeField]
        private bool showTagsBeforeEffectsForDescriptions = false;

        #region Properties
        /// <summary>
        /// Not cached: each read runs the localization lookup again.
        /// </summary>
        public string ButtonName
        {
            get
            {
                return GetLocalizedName();
            }
        }

        public virtual string ButtonDescription
        {
            get
            {
                return GetLocalizedDescription();
            }
        }

        public bool TooltipUpAlignment
        {
            get
            {
                return tooltipUpAlignment;
            }
        }

        public bool TooltipCenterAlignment
        {
            get
            {
                return tooltipCenterAlignment;
            }
        }

        public bool IgnoreNameLineBreakCheck
        {
            get
            {
                return ignoreNameLineBreakCheck;
            }
        }

        public bool ButtonWithJoystickKeyboardPrompt
        {
            get
            {
                return buttonWithJoystickKeyboardPrompt;
            }
        }

        public string ActionName
        {
            get
            {
                return actionName;
            }
        }

        public bool SecondButtonWithJoystickKeyboardPrompt
        {
            get
            {
                return secondButtonWithJoystickKeyboardPrompt;
            }
        }

        public string SecondActionName
        {
            get
            {
                return secondActionName;
            }
        }

        public bool HideJoystickKeyboardPrompt
        {
            get
            {
                return hideJoystickKeyboardPrompt;
            }
        }

        /// <summary>
        /// Goes through the virtual GetTags, so subclass overrides also change what this property
        /// returns.
        /// </summary>
        public Tag[] Tags
        {
            get
            {
                return GetTags();
            }
        }

        public bool ShowTagsBeforeEffectsForDescriptions
        {
            get
            {
                return showTagsBeforeEffectsForDescriptions;
            }
        }
        #endregion

        #region Local Constants
        private const string pressSelectID = "PressSelect";
        #endregion
        #region Localization
        /// <summary>
        /// Priority order: raw text, then the custom name asset, then the alternate ID, then the
        /// default key. For buttonName "Reroll" with no flags set, the key looked up is "Reroll_N".
        /// When the custom name asset is enabled, useDifferentIDForName is not consulted; the asset
        /// always receives buttonName plus the optional suffix.
        /// </summary>
        protected virtual string GetLocalizedName()
        {
            if (ignoreNameLocalization)
            {
                return nameWithoutLocalization;
            }

            if (enableCustomButtonName)
            {
                return customButtonNameData.GetLocalizedName(buttonName + (ignoreName_NEnding ? "" : "_N"));
            }

            if (useDifferentIDForName)
            {
                return LocalizationManager.Instance.GetLocalizedString(differentIDForName);
            }

            return LocalizationManager.Instance.GetLocalizedString(buttonName + (ignoreName_NEnding ? "" : "_N"));
        }

        /// <summary>
        /// Same priority as the name, except the alternate description ID is also honoured inside
        /// the custom-asset branch. That branch returns straight away, so only text looked up
        /// further down gets the click-input substitution.
        /// </summary>
        protected virtual string GetLocalizedDescription()
        {
            if (ignoreDescriptionLocalization)
            {
                return descriptionWithoutLocalization;
            }

            if (enableCustomButtonDescription)
            {
                if (useDifferentIDForDescription)
                {
                    return customButtonDescriptionData.GetLocalizedDescription(differentIDForDescription);
                }

                return customButtonDescriptionData.GetLocalizedDescription(buttonName + (ignoreDescription_DEnding ? "" : "_D"));
            }

            string description = "";
            if (useDifferentIDForDescription)
            {
                description = LocalizationManager.Instance.GetLocalizedString(differentIDForDescription);
            }
            else
            {
                description = LocalizationManager.Instance.GetLocalizedString(buttonName + (ignoreDescription_DEnding ? "" : "_D"));
            }

            if (enableCustomJoystickAndMountFormat)
            {
                // Smart.Format fills the description's first placeholder with the click prompt,
                // e.g. a {0} in the localized text becomes the localized PressSelect string with a
                // joystick, or the click text otherwise.
                description = Smart.Format(description, GetLocalizedClickInputString());
            }

            return description;
        }

        /// <summary>
        /// Default hook returns the description unchanged; subclasses can override it to
        /// post-process text after tinting.
        /// </summary>
        public virtual string GetAfterTintingLocalizedDescription(string description)
        {
            return description;
        }

        /// <summary>
        /// Picks the wording from the input device active at call time, so a description formatted
        /// with it reflects the device at the moment the property was read.
        /// </summary>
        protected string GetLocalizedClickInputString()
        {
            return InputManager.Instance.IsJoystickBeingUsed ? LocalizationManager.Instance.GetLocalizedString(pressSelectID) : LocalizationManager.Instance.GetLocalizedClick();
        }
        #endregion

        #region Interface
        public virtual void OnMouseOver()
        {

        }

        /// <summary>
        /// Defaults allow clicking and showing the prompt; subclasses override these to restrict
        /// them.
        /// </summary>
        public virtual bool IsButtonClickable()
        {
            return true;
        }

        public virtual bool CanShowButtonPrompt()
        {
            return true;
        }
        #endregion

        #region List

        /// <summary>
        /// Returns the serialized array itself, not a copy, so callers that write into it change
        /// the asset's data.
        /// </summary>
        public virtual Effect[] GetEffects()
        {
            return effects;
        }

        public virtual Tag[] GetTags()
        {
            return tags;
        }
        #endregion
    }
}
