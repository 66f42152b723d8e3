// Stand-in for UnityEngine.Localization.Settings.LocalizationSettings: the selected locale and a small registry of string tables that the start or a test fills with AddEntry.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        static readonly Dictionary<(string table, string locale), StringTable> tables = new Dictionary<(string, string), StringTable>();
        static readonly List<string> localeCodes = new List<string>();
        static Locale selectedLocale;

        static LocalizationSettings() => EngineLoop.Resetting += () =>
        {
            tables.Clear();
            localeCodes.Clear();
            selectedLocale = null;
            SelectedLocaleChanged = null;
            LocaleChangedForTables = null;
        };

        public static event Action<Locale> SelectedLocaleChanged;

        internal static event Action<Locale> LocaleChangedForTables;

        public static Locale SelectedLocale
        {
            get
            {
                // The package picks its starting locale through its locale selectors; this stub
                // takes the first code given to AddEntry, so entries for "fr" and then "en" select
                // "fr".
                if (selectedLocale == null && localeCodes.Count > 0) selectedLocale = Locale.CreateLocale(localeCodes[0]);
                return selectedLocale;
            }
            set
            {
                if (value == selectedLocale) return;
                selectedLocale = value;
                LocaleChangedForTables?.Invoke(value);
                SelectedLocaleChanged?.Invoke(value);
            }
        }

        public static void AddEntry(string tableName, string localeCode, string key, string text)
        {
            if (!localeCodes.Contains(localeCode)) localeCodes.Add(localeCode);
            GetTable(tableName, localeCode).entries[key] = text;
        }

        internal static StringTable GetTable(string tableName, string localeCode)
        {
            if (!tables.TryGetValue((tableName, localeCode), out StringTable table))
                tables[(tableName, localeCode)] = table = new StringTable();
            return table;
        }

        internal static StringTable GetSelectedTable(string tableName)
        {
            Locale locale = SelectedLocale;
            return GetTable(tableName, locale != null ? locale.Identifier.Code : "");
        }
    }
}
