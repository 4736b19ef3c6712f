/*
 * Decides whether two read-only dictionaries hold the same entries and hashes them consistently,
 * using one key comparer and one value comparer kept for the comparer's lifetime. Equals walks
 * both dictionaries side by side and pairs entries by enumeration position, so a true result also
 * requires the two dictionaries to enumerate in matching order.
 */
using System.Collections.Generic;

namespace PriraTor.Collections;

/// <summary>
/// A reusable IEqualityComparer implementation for comparing
/// two read only dictionary objects as standard ReadOnlyDictionary
/// does not implement its own version of it.
/// </summary>
/// <typeparam name="TKey"></typeparam>
/// <typeparam name="TValue"></typeparam>
public class DictionarySequenceEqualityComparer<TKey, TValue>
    : IEqualityComparer<IReadOnlyDictionary<TKey, TValue>>
{
    private readonly IEqualityComparer<TKey> _keyComparer;
    private readonly IEqualityComparer<TValue> _valueComparer;

    public DictionarySequenceEqualityComparer()
        : this(EqualityComparer<TKey>.Default, EqualityComparer<TValue>.Default) { }

    public DictionarySequenceEqualityComparer(
        IEqualityComparer<TKey> key_comparer,
        IEqualityComparer<TValue> value_comparer
    )
    {
        _keyComparer = key_comparer;
        _valueComparer = value_comparer;
    }

    public bool Equals(
        IReadOnlyDictionary<TKey, TValue> left,
        IReadOnlyDictionary<TKey, TValue> right
    )
    {
        // The same instance, or both null, counts as equal.
        if (ReferenceEquals(left, right))
        {
            return true;
        }

        // Reached with at most one null, so the two differ.
        if (left == null || right == null)
        {
            return false;
        }

        // Checking the counts first lets the paired walk below assume both dictionaries have the
        // same length.
        if (left.Count != right.Count)
        {
            return false;
        }

        using (var i = left.GetEnumerator())
        {
            using var j = right.GetEnumerator();
            while (i.MoveNext())
            {
                if (!j.MoveNext())
                {
                    return false;
                }
                if (!_keyComparer.Equals(i.Current.Key, j.Current.Key))
                {
                    return false;
                }
                if (!_valueComparer.Equals(i.Current.Value, j.Current.Value))
                {
                    return false;
                }
            }
        }

        return true;
    }

    public int GetHashCode(IReadOnlyDictionary<TKey, TValue> obj)
    {
        if (obj == null)
        {
            return 0;
        }

        // An empty dictionary hashes to this seed. Each entry folds in its key hash and then its
        // value hash, multiplying by the constant each time, and the value wraps on overflow in
        // the default unchecked context.
        int hash = -1034554522;
        foreach (var i in obj)
        {
            hash = hash * -1521134295 + _keyComparer.GetHashCode(i.Key);
            hash = hash * -1521134295 + _valueComparer.GetHashCode(i.Value);
        }
        return hash;
    }
}
