// Joined from 039_PriraTorWebAppsConnectorsAuthent/src (the web app's copy), in the namespace this part's files name.
using System.Collections.Generic;

namespace PriraTor.Integrations.Authentication;

// Comparing dictionaries is really expensive. First all of the keys have to be compared against *all* of the keys from the other dictionary. Then all of the values need to be compared in turn. This comparer makes the very optimistic assumption that the two dictionaries will be ordered the *same way*.
internal class DictionarySequenceEqualityComparer<TKey, TValue> : IEqualityComparer<IReadOnlyDictionary<TKey, TValue>>
    {
        private readonly IEqualityComparer<TKey> _keyComparer;
        private readonly IEqualityComparer<TValue> _valueComparer;

        public DictionarySequenceEqualityComparer()
            : this(EqualityComparer<TKey>.Default, EqualityComparer<TValue>.Default)
        {
        }

        public DictionarySequenceEqualityComparer(IEqualityComparer<TKey> keyComparer, IEqualityComparer<TValue> valueComparer)
        {
            _keyComparer = keyComparer;
            _valueComparer = valueComparer;
        }

        public bool Equals(
            IReadOnlyDictionary<TKey, TValue>? left,
            IReadOnlyDictionary<TKey, TValue>? right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            if (left == null || right == null)
            {
                return false;
            }

            // Equal counts are what let the loop below walk only the left side without checking
            // that the right side is also exhausted.
            if (left.Count != right.Count)
            {
                return false;
            }

            using (var l = left.GetEnumerator())
            using (var r = right.GetEnumerator())
            {
                while (l.MoveNext())
                {
                    if (!r.MoveNext())
                    {
                        return false;
                    }

                    if (!_keyComparer.Equals(l.Current.Key, r.Current.Key))
                    {
                        return false;
                    }

                    if (!_valueComparer.Equals(l.Current.Value, r.Current.Value))
                    {
                        return false;
                    }
                }

                // Lengths were tested above, so we don't need to reset r
                return true;
            }
        }

        public int GetHashCode(IReadOnlyDictionary<TKey, TValue>? obj)
        {
            if (obj == null)
            {
                return 0;
            }

            // The hash also depends on enumeration order, matching Equals: the same pairs in
            // another order can hash differently. Multiplication wraps silently on overflow, which
            // is fine for a hash.
            const int seedHashCode = -1034554522;

            var hash = seedHashCode;
            foreach (var keyValue in obj)
            {
                hash = hash * -1521134295 + _keyComparer.GetHashCode(keyValue.Key);
                hash = hash * -1521134295 + _valueComparer.GetHashCode(keyValue.Value);
            }

            return hash;
        }
    }
