/*
 * Fills a TextMeshPro dropdown with localized text from a list of localized strings and rebuilds
 * the options when the selected locale changes. Initialize must run first, since it looks up the
 * dropdown and subscribes to locale changes, and OnDestroy removes that subscription.
 */
using System.Collections.Generic;
using TMPro;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class DropdownLocalizer : MonoBehaviour
{
    [SerializeField] private List<LocalizedString> dropdownOptions;

    private TMP_Dropdown tmpDropdown;
    private Locale currentLocale;

    public List<LocalizedString> DropdownOptions => dropdownOptions;

    public void Initialize()
    {
        tmpDropdown = GetComponent<TMP_Dropdown>();

        List<TMP_Dropdown.OptionData> optionDatas = new List<TMP_Dropdown.OptionData>();
        for (int i = 0; i < dropdownOptions.Count; i++)
        {
            optionDatas.Add(new TMP_Dropdown.OptionData(dropdownOptions[i].GetLocalizedString()));
        }
        tmpDropdown.options = optionDatas;

        // Removing before adding keeps repeated Initialize calls from registering the handler
        // twice.
        LocalizationSettings.SelectedLocaleChanged -= ChangedLocale;
        LocalizationSettings.SelectedLocaleChanged += ChangedLocale;
    }

    private void OnDestroy()
    {
        LocalizationSettings.SelectedLocaleChanged -= ChangedLocale;
    }

    private void ChangedLocale(Locale newLocale)
    {
        // currentLocale starts null, so the first change always rebuilds, while a repeat of the
        // same locale is skipped.
        if (currentLocale == newLocale) return;
        currentLocale = newLocale;
        List<TMP_Dropdown.OptionData> optionDatas = new List<TMP_Dropdown.OptionData>();
        for (int i = 0; i < dropdownOptions.Count; i++)
        {
            optionDatas.Add(new TMP_Dropdown.OptionData(dropdownOptions[i].GetLocalizedString()));
        }
        tmpDropdown.options = optionDatas;
    }

    /// <summary>
    /// Copies the entries into the serialized list but does not touch the dropdown, so the new
    /// texts appear only on the next Initialize or locale change.
    /// </summary>
    public void SetDroptdownOptions(List<LocalizedString> newDropdown)
    {
        dropdownOptions.Clear();
        for (int i = 0; i < newDropdown.Count; i++)
        {
            dropdownOptions.Add(newDropdown[i]);
        }
    }
}
