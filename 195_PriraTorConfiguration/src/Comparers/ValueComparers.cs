using System;
using System.Collections.Generic;

namespace PriraTor.Configuration.Comparers
{
    static class ValueComparers
    {
        /// <summary>
        /// Compares 'x' and 'y' for equality. Nulls are treated as empty strings.
        /// </summary>
        public static bool StringsAreEqualTreatingNullAsEmpty(string x, string y)
        {
            // Uses ordinal, case-sensitive comparison, so "abc" and "ABC" count as different.
            return string.Equals(x ?? string.Empty, y ?? string.Empty);
        }

        /// <summary>
        /// Compares 'x' and 'y' for equality. Nulls are treated as empty lists.
        /// </summary>
        public static bool ListsAreEqualTreatingNullAsEmpty<T>(IList<T> x, IList<T> y)
        {
            return ListsAreEqualTreatingNullAsEmpty(x, y, EqualityComparer<T>.Default.Equals);
        }

        /// <summary>
        /// Compares 'x' and 'y' for equality using the specified 'value_comparer'. Nulls are treated as empty lists.
        /// </summary>
        public static bool ListsAreEqualTreatingNullAsEmpty<T>(IList<T> x, IList<T> y, Func<T, T, bool> value_comparer)
        {
            // A null list counts as having 0 items, so null and an empty list both give 0 and pass
            // this check.
            int xCount = x != null ? x.Count : 0, yCount = y != null ? y.Count : 0;
            if (xCount != yCount)
                return false;

            // After the count check, if either list is null both counts are 0, so the lists are
            // equal.
            if (x == null || y == null)
                return true;

            // Items are compared by index, so order matters: [a, b] and [b, a] differ.
            for (int i = 0; i < xCount; i++)
                if (!value_comparer(x[i], y[i]))
                    return false;

            return true;
        }

        /// <summary>
        /// Compares 'x' and 'y' for equality using the specified 'value_comparer'. Nulls are treated as empty dictionaries.
        /// </summary>
        public static bool DictionariesAreEqualTreatingNullAsEmpty<TKey, TValue>(IDictionary<TKey, TValue> x, IDictionary<TKey, TValue> y, Func<TValue, TValue, bool> value_comparer)
        {
            // Same null-as-empty rule as for lists: a null dictionary counts as having 0 entries.
            int xCount = x != null ? x.Count : 0, yCount = y != null ? y.Count : 0;
            if (xCount != yCount)
                return false;

            if (x == null || y == null)
                return true;

            // Equal counts together with every key of x being found in y means the key sets match,
            // so y needs no separate pass.
            foreach (var key in x.Keys)
            {
                if (!y.ContainsKey(key))
                    return false;

                if (!value_comparer(x[key], y[key]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Compares 'x' and 'y' for equality. Strings are compared in a case sensitive manner, treating null strings as empty. Nulls are treated as empty lists.
        /// </summary>
        public static bool StringListsAreEqualTreatingNullAsEmpty(IList<string> x, IList<string> y)
        {
            // Applies the null-as-empty rule both to the lists and to each string in them: [null]
            // equals [""], but null does not equal [""], because the counts are 0 and 1.
            return ListsAreEqualTreatingNullAsEmpty(x, y, StringsAreEqualTreatingNullAsEmpty);
        }
    }
}
