/*
 * General LINQ helpers: membership and emptiness tests that tolerate null sequences, plus ordering
 * of items by an external key list. OrderByKeys and SortById both run a left join from the key
 * list to the items. Output therefore follows key order, keys with no item are dropped, and items
 * whose key is not listed go last. LeftJoin validates its arguments at call time and hands off to
 * a lazy iterator that does the actual work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace PriraTor.WebApps
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Membership test for value types, e.g. 3.In(1, 2, 3) is true; the params array is built
        /// on every call.
        /// </summary>
        public static bool In<T>(this T value, params T[] values) where T : struct
        {
            return values.Contains(value);
        }

        /// <summary>
        /// True for an empty sequence; a null sequence throws from Any.
        /// </summary>
        public static bool None<T>(this IEnumerable<T> value, Func<T, bool> predicate)
        {
            return value.Any(predicate) == false;
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
        {
            return enumerable == null || !enumerable.Any();
        }

        public static IEnumerable<T> OrEmptyIfNull<T>(this IEnumerable<T> source)
        => source ?? Enumerable.Empty<T>();

        public static bool HasValues<TSource>(this IEnumerable<TSource> enumerable)
        {
            return enumerable != null && enumerable.Any();
        }

        public static bool HasValues<TSource>(
            this IEnumerable<TSource> enumerable,
            Func<TSource, bool> predicate)
        {
            return enumerable != null && enumerable.Any(predicate);
        }

        /// <summary>
        /// Matches are materialized into an array so the predicate runs once and the caller can
        /// enumerate them repeatedly; null input gives null matches and false.
        /// </summary>
        public static bool HasValues<TSource>(
            this IEnumerable<TSource> enumerable,
            Func<TSource, bool> predicate,
            out IEnumerable<TSource> matchingValues)
        {
            if (enumerable == null)
            {
                matchingValues = null;
                return false;
            }

            matchingValues = enumerable.Where(predicate).ToArray();
            return matchingValues.Any();
        }

        /// <summary>
        /// Orders items from the <paramref name="sourceItems"/> by outer keys. 
        /// If there is no matching outerKey for an item in sourceItems, 
        /// it will be returned, but should go after all matching keys.
        /// </summary>
        /// <param name="sourceItems">Items that needs to be ordered</param>
        /// <param name="keySelectFunc">Key selection for order comparison</param>
        /// <param name="orderedKeys">Keys by which <paramref name="sourceItems"/> should be ordered</param>
        /// <param name="comparer">Optional comparer implementation</param>
        public static IEnumerable<TSource> OrderByKeys<TSource, TKey>(
            this IEnumerable<TSource> sourceItems,
            Expression<Func<TSource, TKey>> keySelectFunc,
            IEnumerable<TKey> orderedKeys,
            IEqualityComparer<TKey> comparer = null)
        {
            ArgumentNullException.ThrowIfNull(sourceItems, nameof(sourceItems));
            ArgumentNullException.ThrowIfNull(keySelectFunc, nameof(keySelectFunc));
            ArgumentNullException.ThrowIfNull(orderedKeys, nameof(orderedKeys));

            // An empty key list returns the items untouched and empty items give an empty
            // sequence; both checks come after the null checks, so they only see non-null input.
            if (!orderedKeys.HasValues())
            {
                return sourceItems;
            }

            if (!sourceItems.HasValues())
            {
                return Enumerable.Empty<TSource>();
            }

            // Compiled once so the same delegate serves both the join and the leftover filter
            // below.
            var func = keySelectFunc.Compile();

            IEnumerable<TSource> orderedSourceItems = Enumerable.Empty<TSource>();
            if (comparer == null)
            {
                // Example: keys [2,1] with items A(1), B(2), C(3) join to B then A; key 3 is not
                // listed, so C is added below, giving B, A, C. Keys without an item produce a null
                // pairing that the Where removes, and items sharing a key appear together in
                // source order.
                orderedSourceItems = orderedKeys
                .LeftJoin(
                    sourceItems,
                    outerKey => outerKey,
                    func,
                    (x, y) => new { outerKey = x, sourceItem = y })
                .Where(joinResult => joinResult.sourceItem != null)
                .Select(joinResult => joinResult.sourceItem);
            }
            else
            {
                orderedSourceItems = orderedKeys
                .LeftJoin(
                    sourceItems,
                    outerKey => outerKey,
                    func,
                    (x, y) => new { outerKey = x, sourceItem = y },
                    comparer)
                .Where(joinResult => joinResult.sourceItem != null)
                .Select(joinResult => joinResult.sourceItem);
            }

            var notOrderedItems = Enumerable.Empty<TSource>();
            // query without orderedSourceItems, because .Contains returns false if the IEnumerable has only null values
            if (orderedSourceItems.Count() != sourceItems.Count())
            {
                // This runs only when the join did not account for every item. A null comparer
                // makes Contains use default equality, matching the overload chosen above.
                notOrderedItems = sourceItems
                .Where(x => !orderedKeys.Contains(func.Invoke(x), comparer));
            }

            // The result is deferred: every enumeration re-runs the join and the leftover filter
            // against the current contents of both sequences.
            return orderedSourceItems.Concat(notOrderedItems);
        }

        /// <summary>
        /// Orders <paramref name="sourceItems"/> by IDs from <paramref name="idsToOrderBy"/>. 
        /// Unordered items are put to the end of the sequence.
        /// </summary>
        /// <param name="sourceItems">Items that needs to be ordered</param>
        /// <param name="idsToOrderBy">IDs to use for sourceItems ordering</param>
        public static IEnumerable<TSource> SortById<TSource, TIdProperty>(
            this IEnumerable<TSource> sourceItems,
            IEnumerable<TIdProperty> idsToOrderBy)
            where TSource : class, IHasId<TIdProperty>
            where TIdProperty : IEquatable<TIdProperty>
        {
            ArgumentNullException.ThrowIfNull(sourceItems, nameof(sourceItems));
            ArgumentNullException.ThrowIfNull(idsToOrderBy, nameof(idsToOrderBy));

            if (!idsToOrderBy.HasValues())
            {
                return sourceItems;
            }

            if (!sourceItems.HasValues())
            {
                return Enumerable.Empty<TSource>();
            }

            // IDs of items missing from the list are appended to it, so the single join below
            // covers every item. Example: ids [2] with items A(1), B(2) becomes [2,1] and yields
            // B, A. Contains rescans idsToOrderBy for each item, and ToArray fixes the leftover
            // IDs at call time.
            var idsNotInList = sourceItems
            .Where(x => !idsToOrderBy.Contains(x.Id))
            .Select(x => x.Id)
            .ToArray();

            if (idsNotInList.Any())
            {
                idsToOrderBy = idsToOrderBy.Concat(idsNotInList);
            }

            // Equality here uses the default comparer for the ID type; IDs with no item drop out
            // through the null filter.
            var orderedSourceItems = idsToOrderBy
            .LeftJoin(
                sourceItems,
                outerKey => outerKey,
                innerKey => innerKey.Id,
                (x, y) => new { outerId = x, sourceItem = y })
            .Where(joinResult => joinResult.sourceItem != null)
            .Select(joinResult => joinResult.sourceItem);

            return orderedSourceItems;
        }

        /// <summary>
        /// Performs a left join between <paramref name="outer"/> and <paramref name="inner"/> 
        /// with optional equatability comparer
        /// </summary>
        public static IEnumerable<Result> LeftJoin<TOuter, TInner, TKey, Result>(
            this IEnumerable<TOuter> outer,
            IEnumerable<TInner> inner,
            Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector,
            Func<TOuter, TInner, Result> resultSelector)
        {
            // These checks run when LeftJoin is called, not on first enumeration, because only
            // LeftJoinImpl is an iterator.
            ArgumentNullException.ThrowIfNull(outer, nameof(outer));
            ArgumentNullException.ThrowIfNull(inner, nameof(inner));
            ArgumentNullException.ThrowIfNull(outerKeySelector, nameof(outerKeySelector));
            ArgumentNullException.ThrowIfNull(innerKeySelector, nameof(innerKeySelector));
            ArgumentNullException.ThrowIfNull(resultSelector, nameof(resultSelector));

            return LeftJoinImpl(outer, inner, outerKeySelector, innerKeySelector, resultSelector, EqualityComparer<TKey>.Default);
        }

        public static IEnumerable<Result> LeftJoin<TOuter, TInner, TKey, Result>(
            this IEnumerable<TOuter> outer,
            IEnumerable<TInner> inner,
            Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector,
            Func<TOuter, TInner, Result> resultSelector,
            IEqualityComparer<TKey> comparer)
        {
            ArgumentNullException.ThrowIfNull(outer, nameof(outer));
            ArgumentNullException.ThrowIfNull(inner, nameof(inner));
            ArgumentNullException.ThrowIfNull(outerKeySelector, nameof(outerKeySelector));
            ArgumentNullException.ThrowIfNull(innerKeySelector, nameof(innerKeySelector));
            ArgumentNullException.ThrowIfNull(resultSelector, nameof(resultSelector));
            // This overload demands a comparer; callers without one use the first overload, which
            // supplies EqualityComparer default.
            ArgumentNullException.ThrowIfNull(comparer, nameof(comparer));

            return LeftJoinImpl(outer, inner, outerKeySelector, innerKeySelector, resultSelector, comparer);
        }

        private static IEnumerable<Result> LeftJoinImpl<TOuter, TInner, TKey, Result>(
            IEnumerable<TOuter> outer,
            IEnumerable<TInner> inner,
            Func<TOuter, TKey> outerKeySelector,
            Func<TInner, TKey> innerKeySelector,
            Func<TOuter, TInner, Result> resultSelector,
            IEqualityComparer<TKey> comparer)
        {
            // The inner sequence is read fully into a lookup on the first MoveNext, while outer is
            // streamed and keeps its order.
            var innerLookup = inner.ToLookup(innerKeySelector, comparer);

            foreach (var outerElment in outer)
            {
                var outerKey = outerKeySelector(outerElment);
                // A lookup indexer returns an empty group for an unknown key, so no existence
                // check is needed.
                var innerElements = innerLookup[outerKey];

                if (innerElements.Any())
                {
                    foreach (var innerElement in innerElements)
                    {
                        yield return resultSelector(outerElment, innerElement);
                    }
                }
                else
                {
                    // Every outer element yields at least one result. Example: outer [1,2] with
                    // inner a(1), b(1) gives (1,a), (1,b), (2,default).
                    yield return resultSelector(outerElment, default);
                }
            }
        }
    }
}
