// Stand-in for UnityEngine.Localization.LocalizedString: a table and key whose text is looked up for the selected locale.
using System;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        public LocalizedString() { }

        public LocalizedString(TableReference tableReference, TableEntryReference entryReference)
        {
            TableReference = tableReference;
            TableEntryReference = entryReference;
        }

        public TableReference TableReference { get; set; }
        public TableEntryReference TableEntryReference { get; set; }

        public string GetLocalizedString()
        {
            // Text comes back as stored, without the package's Smart String formatting of entries
            // marked smart.
            StringTableEntry entry = LocalizationSettings.GetSelectedTable(TableReference.TableCollectionName)[TableEntryReference.Key];
            return entry != null ? entry.LocalizedValue : $"No translation found for '{TableEntryReference.Key}' in {TableReference.TableCollectionName}";
        }
    }
}
