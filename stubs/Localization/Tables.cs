// Stand-in for UnityEngine.Localization.Tables: StringTable (key to text for one locale), its entries and the table/entry references.
using System.Collections.Generic;

namespace UnityEngine.Localization.Tables
{
    public class StringTableEntry
    {
        internal StringTableEntry(string value) { LocalizedValue = value; }
        public string LocalizedValue { get; }
    }

    public class StringTable
    {
        internal readonly Dictionary<string, string> entries = new Dictionary<string, string>();

        /// <summary>
        /// Each lookup builds a new entry object; the package returns the entry stored in the
        /// table.
        /// </summary>
        public StringTableEntry this[string key] => key != null && entries.TryGetValue(key, out string text) ? new StringTableEntry(text) : null;
    }

    public struct TableReference
    {
        public string TableCollectionName { get; set; }
        public static implicit operator TableReference(string tableCollectionName) => new TableReference { TableCollectionName = tableCollectionName };
    }

    public struct TableEntryReference
    {
        public string Key { get; set; }
        public static implicit operator TableEntryReference(string key) => new TableEntryReference { Key = key };
    }
}
