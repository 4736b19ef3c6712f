using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Collections.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Returns the same collection if it's not null, otherwise returns an empty collection.
        /// </summary>
        public static IEnumerable<T> NonNull<T>(this IEnumerable<T> collection)
        {
            return collection ?? Enumerable.Empty<T>();
        }

	    /// <summary>Returns the minimum value. If the collection is null or has no values returns the default value.</summary>
        /// <returns>The item of the collection that had the lowest value.</returns>
	    /// <typeparam name="TSource">The type of the elements of <paramref name="collection" />.</typeparam>
	    /// <param name="collection">A sequence of values to determine the minimum value of.</param>
	    /// <param name="default_value">The default value to return when collection is null or empty.</param>
        public static TSource MinOrDefault<TSource>(this IEnumerable<TSource> collection, TSource default_value)
        {
            // Any() plus Min() enumerates the sequence twice, so a single-pass or changing source
            // may give inconsistent results.
            if (collection == null || !collection.Any())
            {
                return default_value;
            }

            return collection.Min();
        }

	    /// <summary>Returns the minimum value. If the collection is null or has no values returns the default value.</summary>
        /// <returns>The item of the collection that had the lowest value.</returns>
	    /// <typeparam name="TSource">The type of the elements of <paramref name="collection" />.</typeparam>
	    /// <typeparam name="TResult">The type of the value returned by <paramref name="selector" />.</typeparam>
	    /// <param name="collection">A sequence of values to determine the minimum value of.</param>
	    /// <param name="selector">A transform function to apply to each element.</param>
	    /// <param name="default_value">The default value to return when collection is null or empty.</param>
        public static TResult MinOrDefault<TSource, TResult>(this IEnumerable<TSource> collection, Func<TSource, TResult> selector, TResult default_value)
        {
            // The empty check comes first because Min on an empty sequence of non-nullable values
            // throws.
            if (collection == null || !collection.Any())
            {
                return default_value;
            }

            return collection.Min(selector);
        }

        /// <summary>
        /// Surrounds an input collection of strings with quotes in a new collection.
        /// </summary>
        public static IEnumerable<string> SurroundWithQuotes(this IEnumerable<string> values, string quote = "\"")
        {
            if (values == null)
            {
                return Enumerable.Empty<string>();
            }
            if (string.IsNullOrEmpty(quote))
            {
                // An empty quote returns a copied list rather than the lazy original, so the
                // result is detached from later source changes.
                return new List<string>(values);
            }

            // Embedded quotes are doubled, so with the default quote, a"b becomes "a""b".
            var escaped_quote = quote + quote;
            // A null string inside the collection throws when its Replace is evaluated lazily.
            return values.Select(s => quote + s.Replace(quote, escaped_quote) + quote);
        }

        public static IEnumerable<string> NaturalSort(this IEnumerable<string> values, StringComparison comparison = StringComparison.CurrentCultureIgnoreCase)
        {
            // The null check happens immediately, but the sort itself is deferred until the result
            // is enumerated.
            return values?.OrderBy(value => value, new NaturalComparer(comparison, true)) 
                ?? throw new ArgumentNullException(nameof(values));
        }

        /// <summary>
        /// Removes any values from collection which are Nulls
        /// </summary>
        public static IEnumerable<T> ExceptNulls<T>(this IEnumerable<T> values) where T : class
        {
            return values.Where(value => value != null);
        }

        /// <summary>
        /// Makes a copy of the collection, replacing Nulls with String.Empty when reading
        /// </summary>
        public static IEnumerable<string> ReplaceNullsWithEmpty(this IEnumerable<string> values)
        {
            return values.Select(s => s ?? string.Empty);
        }

        /// <summary>
        /// Checks if two collections are exactly equal (i.e. same length and every item equals every item)
        /// </summary>
        public static bool IsExactlyEqualToTreatingNullAsEmpty<T>(this IEnumerable<T> values, IEnumerable<T> compare_to)
        {
            if (ReferenceEquals(values, compare_to))
            {
                return true;
            }

            if (values == null || compare_to == null)
            {
                // Null counts as empty, so null equals an empty sequence but not a one-item one.
                return (values == null ? 0 : values.Count()) == (compare_to == null ? 0 : compare_to.Count());
            }

            return values.SequenceEqual(compare_to);
        }

        /// <summary>
        /// Determines whether both of the sequences are composed of the same elements. Using Null treated as Empty and ignoring order of elements.
        /// </summary>
        public static bool ContainsSameValues<T>(this IEnumerable<T> values, IEnumerable<T> compare_to)
        {
            // Set comparison ignores duplicates, so {1,1,2} and {2,1} count as the same values.
            return !(values ?? Enumerable.Empty<T>()).Except(compare_to ?? Enumerable.Empty<T>()).Any()
                && !(compare_to ?? Enumerable.Empty<T>()).Except(values ?? Enumerable.Empty<T>()).Any();
        }

        /// <summary>
        /// Takes a collection of inputs and returns the values up until the predicate evaluates to true.
        /// If the predicate never evaluates true then the entire value sequence is returned.
        /// </summary>
        public static IEnumerable<T> TakeUntil<T>(this IEnumerable<T> values, Func<T, bool> predicate)
        {
            foreach (var value in values)
            {
                // The item that satisfies the predicate is yielded before stopping, so it is
                // included in the result.
                yield return value;
                if (predicate.Invoke(value))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Takes a collection of values and returns the list of 0 based indexes of values that evaluate to true with the given predicate
        /// </summary>
        public static IEnumerable<int> IndexesWhere<T>(this IEnumerable<T> values, Func<T, bool> predicate)
        {
            var index = 0;
            foreach (var v in values)
            {
                if (predicate.Invoke(v))
                {
                    yield return index;
                }
                // The index increases for every element, matched or not, so yielded positions
                // refer to the original sequence.
                index++;
            }
        }

        /// <summary>
        /// Takes a collection of values and returns items at the locations given in the provided values of indexes.
        /// Note: Indexes must be 0 or greater and in ascending order. Results stop at the first index that is not found.
        /// </summary>
        public static IEnumerable<T> TakeValuesAt<T>(this IEnumerable<T> values, IEnumerable<int> indexes)
        {
            // Starting at -1 means no value has been read yet, so index 0 needs one MoveNext.
            var values_idx = -1;
            using (var index_enumerator = indexes.GetEnumerator())
            using (var value_enumerator = values.GetEnumerator())
            while (index_enumerator.MoveNext())
            {
                var item_index = index_enumerator.Current;
                if (item_index < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(indexes), $"{nameof(indexes)} contains invalid (must be 0 or greater) value of {item_index}");
                }

                // Values are only advanced forward; an index lower than one already taken cannot
                // be reached again and ends the results.
                while (values_idx < item_index && value_enumerator.MoveNext())
                {
                    values_idx++;
                }

                // Equal index means the enumerator sits on the requested item; a smaller value
                // means values ran out first.
                if (values_idx == item_index)
                {
                    yield return value_enumerator.Current;
                    continue;
                }

                // break as we have exhausted the values of value_enumerator, and all remaining indexes will be invalid
                break;
            }
        }
    }
}
