/*
 * A TMP dropdown that lists the game's languages, leaving out any that LanguagesIndexes reports as
 * inactive. Language indexes run from -1 (auto-detect) to 9, while dropdown positions count only
 * the active ones, so two helpers convert between them. Options are built once in play mode and
 * relabelled from LocalizedStrings on enable and on a locale change. Items for the Chinese and
 * Japanese entries get fonts from a LanguagesDropdownFontAssets on the same object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using DG.Tweening;
using static TMPro.TMP_Dropdown;

namespace Astrea
{
    public class LanguagesDropdown : TMP_Dropdown
    {
        [System.Serializable]
        public class LanguageLocalizedStrings
        {
            public LocalizedString AutoDetect;
            public LocalizedString English;
            public LocalizedString PortugueseBrazilian;
            public LocalizedString SimplifiedChinese;
			public LocalizedString TraditionalChinese;
            public LocalizedString French;
            public LocalizedString German;
            public LocalizedString Japanese;
            public LocalizedString Korean;
            public LocalizedString Russian;
            public LocalizedString Spanish;
            /// <summary>
            /// Indexes outside -1..9 give null, which GetLanguageString turns into an empty label.
            /// </summary>
            public LocalizedString GetLanguageLocalizedString(int languageIndex)
            {
                switch (languageIndex)
                {
                    default: return null;
                    case -1: return AutoDetect;
                    case 0: return English;
                    case 1: return PortugueseBrazilian;
                    case 2: return SimplifiedChinese;
                    case 3: return TraditionalChinese;
                    case 4: return French;
                    case 5: return German;
                    case 6: return Japanese;
                    case 7: return Korean;
                    case 8: return Russian;
                    case 9: return Spanish;
                }
            }
        }
        [SerializeField]
        LanguageLocalizedStrings languageLocalizedStrings;
        /// <summary>
        /// Set once the options are built, so later InitializeOptions calls do nothing.
        /// </summary>
        bool initialized = false;
        LanguagesDropdownFontAssets languagesDropdownFontAssets;

        protected override void Awake()
        {
            base.Awake();
            languagesDropdownFontAssets = GetComponent<LanguagesDropdownFontAssets>();
            InitializeOptions();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Labels are refreshed here because locale changes are not followed while the dropdown
            // is disabled.
            UpdateDropdownLocalizations();
            LocalizationSettings.SelectedLocaleChanged += ChangedLocale;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            LocalizationSettings.SelectedLocaleChanged -= ChangedLocale;
        }

        public void SetSelectedLanguage(int languageIndex)
        {
            // InitializeOptions runs here too, so the options exist if this is called before
            // Awake, such as while the object has never been active; SetValueWithoutNotify leaves
            // onValueChanged listeners uncalled.
            InitializeOptions();
            SetValueWithoutNotify(GetDropdownIndexFromLanguageIndex(languageIndex));
        }

        public int GetSelectedLanguage()
        {
            return GetLanguageIndexFromDropdownIndex(value);
        }

        /// <summary>
        /// Position of the next item CreateItem builds; it is reset when the list opens by click or
        /// submit and raised after each item, so it follows the option index as long as items are
        /// created in option order.
        /// </summary>
        int counter = 0;

        public override void OnPointerClick(PointerEventData eventData)
        {
            counter = 0;
            base.OnPointerClick(eventData);
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            counter = 0;
            base.OnSubmit(eventData);
        }

        protected override DropdownItem CreateItem(DropdownItem itemTemplate)
        {
            DropdownItem dropdownItem = Instantiate(itemTemplate);
            int languageIndex = GetLanguageIndexFromDropdownIndex(counter);

            // The auto-detect entry takes the font of the currently resolved language when that is
            // 2, 3 or 6; otherwise it keeps the template font.
            if (languageIndex == -1)
            {
                if (LanguagesIndexes.CurrentLanguageIndex == 2)
                {
                    dropdownItem.text.font = languagesDropdownFontAssets.SimplifiedChineseLanguageDropdownFontAsset;
                }
                else if (LanguagesIndexes.CurrentLanguageIndex == 3)
                {
                    dropdownItem.text.font = languagesDropdownFontAssets.TraditionalChineseLanguageDropdownFontAsset;
                }
                else if (LanguagesIndexes.CurrentLanguageIndex == 6)
                {
                    dropdownItem.text.font = languagesDropdownFontAssets.JapaneseLanguageDropdownFontAsset;
                }
            }
            else if (languageIndex == 2)
            {
                dropdownItem.text.font = languagesDropdownFontAssets.SimplifiedChineseLanguageDropdownFontAsset;
            }
            else if (languageIndex == 3)
            {
                dropdownItem.text.font = languagesDropdownFontAssets.TraditionalChineseLanguageDropdownFontAsset;
            }
            else if (languageIndex == 6)
            {
                dropdownItem.text.font = languagesDropdownFontAssets.JapaneseLanguageDropdownFontAsset;
            }

            counter++;
            return dropdownItem;
        }

        void InitializeOptions()
        {
            if (initialized) return;

            // Outside play mode no options are added and initialized stays false.
            if (Application.isPlaying)
            {
                AddLanguageOption(-1); // -1 = auto detect based on the current system language
                AddLanguageOption(0); // English 
                AddLanguageOption(1); // Portuguese Brazilian
                AddLanguageOption(2); // Simplified Chinese
				AddLanguageOption(3); // Traditional Chinese
                AddLanguageOption(4); // French
                AddLanguageOption(5); // German
                AddLanguageOption(6); // Japanese
                AddLanguageOption(7); // Korean
                AddLanguageOption(8); // Russian
                AddLanguageOption(9); // Spanish

                initialized = true;
            }
        }

        void AddLanguageOption(int languageIndex)
        {
            // An inactive language gets no option, so positions after it shift down by one.
            if (!LanguagesIndexes.GetLanguageActive(languageIndex))
            {
                return;
            }

            int dropdownIndex = GetDropdownIndexFromLanguageIndex(languageIndex);
            // Pads with empty options up to the target position; because InitializeOptions calls
            // this in ascending order, each active language just appends one.
            while (options.Count <= dropdownIndex)
            {
                options.Add(new OptionData(string.Empty));
            }

            options[dropdownIndex].text = GetLanguageString(languageIndex);            
        }

        string GetLanguageString(int languageIndex)
        {
            if (languageLocalizedStrings != null)
            {
                LocalizedString localizedString = languageLocalizedStrings.GetLanguageLocalizedString(languageIndex);
                // Without a selected locale the label stays empty until OnEnable or ChangedLocale
                // relabels it.
                if (localizedString != null && LocalizationSettings.SelectedLocale != null)
                {
                    return localizedString.GetLocalizedString();
                }
            }
            return string.Empty;
        }

        int GetDropdownIndexFromLanguageIndex(int languageIndex)
        {
            // An inactive language maps to position 0. Otherwise this counts the active languages
            // from -1 up to, but not including, languageIndex. Example: with all active, language
            // 2 counts -1, 0 and 1 and gives 3; if 1 is inactive, it gives 2.
            if (!LanguagesIndexes.GetLanguageActive(languageIndex)) return 0;

            int dropdownIndex = 0, counter = -1;
            while (counter < languageIndex)
            {
                if (LanguagesIndexes.GetLanguageActive(counter)) dropdownIndex++;
                counter++;
            }

            return dropdownIndex;
        }

        int GetLanguageIndexFromDropdownIndex(int dropdownIndex)
        {
            // Walks language indexes up from -1, counting the active ones until the count reaches
            // dropdownIndex. Example: with language 1 inactive, position 2 passes -1 (count 0) and
            // 0 (count 1), skips 1, and stops at 2.
            int languageIndex = -2, counter = -1;
            while (counter < dropdownIndex)
            {
                languageIndex++;
                if (LanguagesIndexes.GetLanguageActive(languageIndex)) counter++;
            }

            return languageIndex;
        }

        void UpdateDropdownLocalizations()
        {
            for (int languageIndex = 0, count = options.Count; languageIndex < count; languageIndex++)
            {
                options[languageIndex].text = GetLanguageString(GetLanguageIndexFromDropdownIndex(languageIndex));
            }

            // Updates the caption to the relabelled selected option.
            RefreshShownValue();
        }

        Locale currentLocale;
        void ChangedLocale(Locale newLocale)
        {
            // Skips relabelling when the same locale is reported again.
            if (newLocale != currentLocale)
            {
                currentLocale = newLocale;
                UpdateDropdownLocalizations();
            }
        }
    }
}
