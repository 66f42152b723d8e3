// Stand-in for UnityEngine.Localization.LocalizedStringTable: hands its subscribers the string table of the selected locale, again whenever the locale changes.
using System;
using UnityEngine.Localization.Settings;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedStringTable
    {
        public delegate void ChangeHandler(StringTable value);

        ChangeHandler changed;

        public LocalizedStringTable() { }
        public LocalizedStringTable(TableReference tableReference) { TableReference = tableReference; }

        public TableReference TableReference { get; set; }

        public event ChangeHandler TableChanged
        {
            add
            {
                if (changed == null) LocalizationSettings.LocaleChangedForTables += OnLocaleChanged;
                changed += value;
                // The handler gets the table at once; the package may call it later, once the
                // table has loaded.
                value(LocalizationSettings.GetSelectedTable(TableReference.TableCollectionName));
            }
            remove
            {
                changed -= value;
                if (changed == null) LocalizationSettings.LocaleChangedForTables -= OnLocaleChanged;
            }
        }

        public AsyncOperationHandle<StringTable> GetTable()
            => AsyncOperationHandle<StringTable>.Done(LocalizationSettings.GetSelectedTable(TableReference.TableCollectionName), AsyncOperationStatus.Succeeded);

        void OnLocaleChanged(Locale locale) => changed?.Invoke(LocalizationSettings.GetSelectedTable(TableReference.TableCollectionName));
    }
}
