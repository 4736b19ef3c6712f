using System.Collections.Generic;

namespace PriraTor.Collections.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Copies items from one dictionary collection to another.
        /// If an existing item of the same key exists, the existing value in the target collection will be overwritten by default.
        /// To override this default overwriting behaviour, set overwrite_existing to false. 
        /// </summary>
        /// <typeparam name="TKey">The dictionary key type.</typeparam>
        /// <typeparam name="TValue">The dictionary value type.</typeparam>
        /// <param name="source">The source dictionary collection.</param>
        /// <param name="target">The copied to dictionary collection.</param>
        /// <param name="overwrite_existing">Optional flag to disable the overwriting of existing key-value pairs in the target dictionary.</param>
        public static void CopyItemsTo<TKey, TValue>(this IDictionary<TKey, TValue> source, IDictionary<TKey, TValue> target, bool overwrite_existing = true)
        {
            // Source entries are read in enumeration order; passing the same dictionary as both
            // source and target modifies it while enumerating.
            foreach (var kv in source)
            {
                if (target.ContainsKey(kv.Key))
                {
                    // With overwrite disabled, existing target values are kept and only missing
                    // keys are added.
                    if (overwrite_existing)
                    {
                        target[kv.Key] = kv.Value;
                    }
                }
                else
                {
                    target.Add(kv.Key, kv.Value);
                }
            }
        }

        /// <summary>
        /// Gets the value connected to the key in the provided dictionary. If no value is found for the provided key, the default value will be returned.
        /// </summary>
        /// <typeparam name="TKey">The dictionary key type.</typeparam>
        /// <typeparam name="TValue">The dictionary value type.</typeparam>
        /// <param name="dictionary">The dictionary to search in.</param>
        /// <param name="key">The key to search for.</param>
        public static TValue ValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            // A key that is present with a default value is indistinguishable from a missing key
            // here; a null dictionary throws rather than yielding the default.
            return dictionary.TryGetValue(key, out var value) ? value : default;
        }
    }
}
