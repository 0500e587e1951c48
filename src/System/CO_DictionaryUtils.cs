using System.Collections.Generic;

namespace CombatOverhaul.System
{
    internal static class CO_DictionaryUtils
    {
        /// <summary>
        /// Adds the other table's entries; on a key both hold, the other table's value wins.
        /// </summary>
        public static void Merge<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> other)
        {
            foreach (KeyValuePair<TKey, TValue> entry in other)
                dictionary[entry.Key] = entry.Value;
        }
    }
}
