/*
 * Pairs an entity key with an ordered list of string key/value fields. The nested collection keeps
 * its entries in a list in the order they were added and allows duplicate keys. It looks keys up
 * case-insensitively under the current culture, so the string indexer and TryGetValue both resolve
 * to the first matching entry. Access by position reads or replaces only the value and keeps the
 * stored key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalneTix.Pathway
{
    /// <summary>
    /// Holds the entity key of a contact link.
    /// </summary>
    public class ContactLink
    {
        #region Fields

        private readonly string _entityKey;
        /// <summary>
        /// Starts empty in the constructor. ContactLink never adds to it itself, so callers fill it
        /// through Fields with Add or AddRange.
        /// </summary>
        private readonly OrderedKeyValueCollection _fields;

        #endregion Fields

        #region Constructor

        public ContactLink(string entity_key)
        {
            _entityKey = entity_key;
            _fields = new OrderedKeyValueCollection();
        }

        #endregion Constructor

        #region Properties

        public string EntityKey => _entityKey;

        public OrderedKeyValueCollection Fields => _fields;

        #endregion Properties



        public class OrderedKeyValueCollection : IEnumerable<KeyValuePair<string, string>>
        {
            #region Fields
            private readonly List<KeyValuePair<string, string>> _keyValuePairs;
            #endregion Fields

            #region Constructor

            public OrderedKeyValueCollection()
            {
                _keyValuePairs = new List<KeyValuePair<string, string>>();
            }

            #endregion Constructor

            #region Public Methods

            public bool ContainsKey(string key)
            {
                // Scans the whole list in order, so lookups cost time in proportion to the number
                // of entries.
                return _keyValuePairs.Any(kvp => string.Equals(kvp.Key, key, StringComparison.CurrentCultureIgnoreCase));
            }

            private int IndexOfKey(string key)
            {
                // FindIndex returns -1 when nothing matches. When keys repeat, the first matching
                // entry wins.
                return _keyValuePairs.FindIndex(kvp => string.Equals(kvp.Key, key, StringComparison.CurrentCultureIgnoreCase));
            }

            public bool TryGetValue(string key, out string value)
            {
                int index = IndexOfKey(key);
                if (index > -1)
                {
                    // Goes through the positional indexer, so with duplicate keys this returns the
                    // value of the earliest matching entry.
                    value = this[index];
                    return true;
                }
                // On a miss the out value is null even though its type is non-nullable, so callers
                // must check the returned bool first.
                value = null!;
                return false;
            }

            #endregion Public Methods

            #region Properties

            public IEnumerable<string> Keys => _keyValuePairs.Select(kvp => kvp.Key);

            public IEnumerable<string> Values => _keyValuePairs.Select(kvp => kvp.Value);

            /// <summary>
            /// Exact match on value given the 0 based index.
            /// </summary>
            /// <param name="index"></param>
            /// <returns></returns>
            public string this[int index]
            {
                get => _keyValuePairs[index].Value;
                // KeyValuePair is immutable, so the whole pair is replaced and the key at that
                // position is kept. For example, ("Name","A") at index 0 becomes ("Name","B")
                // after this[0] = "B".
                set => _keyValuePairs[index] = new KeyValuePair<string, string>(_keyValuePairs[index].Key, value);
            }

            /// <summary>
            /// Case insensitive match on key.
            /// </summary>
            /// <param name="key"></param>
            /// <returns></returns>
            public string this[string key]
            {
                // A missing key gives index -1, and the list indexer then throws
                // ArgumentOutOfRangeException. The setter below never adds a key either, so new
                // keys must go through Add.
                get => this[IndexOfKey(key)];
                set => this[IndexOfKey(key)] = value;
            }

            #endregion Properties

            #region Internal Methods
            public void Add(string key, string value)
            {
                // Does not check for an existing key. A duplicate is stored and later enumerated,
                // but string lookups keep returning the earlier entry.
                _keyValuePairs.Add(new KeyValuePair<string, string>(key, value));
            }

            public void AddRange(IEnumerable<KeyValuePair<string, string>> collection)
            {
                _keyValuePairs.AddRange(collection);
            }
            #endregion Internal Methods

            #region IEnumerable<KeyValuePair<string, string>>
            public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
            {
                // Yields pairs in insertion order, including any duplicate keys.
                return _keyValuePairs.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _keyValuePairs.GetEnumerator();
            }
            #endregion IEnumerable<KeyValuePair<string, string>>
        }
    }
}
