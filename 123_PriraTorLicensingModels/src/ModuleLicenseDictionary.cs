/*
 * Builds module licence tables keyed by enum, where each helper stores the key inside its entry
 * and only Deprecated differs.
 */
using System.Collections.Generic;

namespace PriraTor.Licensing.Models
{
    internal class ModuleLicenseDictionary<TKey> : Dictionary<TKey, ModuleLicense<TKey>>
        where TKey : notnull
    {
        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, including an alias of a
        /// member already added.
        /// </summary>
        public void Add(TKey key, string name)
        {
            Add(key, new ModuleLicense<TKey>() { Key = key, Name = name, Deprecated = false });
        }

        public void AddDeprecated(TKey key, string name)
        {
            Add(key, new ModuleLicense<TKey>() { Key = key, Name = name, Deprecated = true });
        }
    }
}
