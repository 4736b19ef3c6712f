/*
 * Holds one parsed associative object as a read-only dictionary from object keys to object values,
 * which the parser fills through the public indexer setter. The typed getters look a string key up
 * in that dictionary and convert or cast the value. The plain forms throw when the key is absent,
 * and the OrDefault forms return the caller's fallback. Values produced by the parser are string,
 * long, bool, DateTime, Unknown, a nested Assoc or a list of objects, so a conversion or cast
 * throws when the stored type does not fit.
 */
namespace AlraVia.ContentServer.ExtendedData;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

public class Assoc : IReadOnlyDictionary<object, object>
{
    /// <summary>
    /// The setter lets the parser add entries even though the dictionary interface is read-only;
    /// assigning a key that already exists replaces its value.
    /// </summary>
    public object this[object key]
    {
        get => _data[key];
        set => _data[key] = value;
    }

    /// <summary>
    /// Throws KeyNotFoundException for a missing key; Convert.ToBoolean turns a parsed long into
    /// true when it is non-zero, and accepts a string only when it reads true or false.
    /// </summary>
    public bool GetBoolean(string key)
    {
        var value = _data[key];
        return Convert.ToBoolean(value);
    }

    public bool GetBooleanOrDefault(string key, bool default_value)
    {
        if (_data.TryGetValue(key, out var value))
            return Convert.ToBoolean(value);
        return default_value;
    }

    /// <summary>
    /// Convert.ToInt32 throws OverflowException when the stored long lies outside the int range,
    /// e.g. 3000000000.
    /// </summary>
    public int GetInt32(string key)
    {
        var value = _data[key];
        return Convert.ToInt32(value);
    }

    public int GetInt32OrDefault(string key, int default_value)
    {
        if (_data.TryGetValue(key, out var value))
            return Convert.ToInt32(value);
        return default_value;
    }

    public long GetInt64(string key)
    {
        var value = _data[key];
        return Convert.ToInt64(value);
    }

    public long GetInt64OrDefault(string key, long default_value)
    {
        if (_data.TryGetValue(key, out var value))
            return Convert.ToInt64(value);
        return default_value;
    }

    public string GetString(string key)
    {
        var value = _data[key];
        return Convert.ToString(value);
    }

    public string? GetStringOrDefault(string key, string? default_value)
    {
        if (_data.TryGetValue(key, out var value))
            return Convert.ToString(value);
        return default_value;
    }

    /// <summary>
    /// A direct cast, so a value that is not an Assoc throws InvalidCastException instead of giving
    /// null.
    /// </summary>
    public Assoc GetAssoc(string key)
    {
        var value = _data[key];
        return (Assoc)value;
    }

    public Assoc? GetAssocOrDefault(string key, Assoc? default_value)
    {
        if (_data.TryGetValue(key, out var value))
            return (Assoc)value;
        return default_value;
    }

    /// <summary>
    /// Same as TryGetList with T as Assoc, so a list holding any element that is not an Assoc
    /// throws rather than returning false.
    /// </summary>
    public bool TryGetAssocList(
        string key, [MaybeNullWhen(false)] out IReadOnlyList<Assoc> assoc_list)
    {
        return TryGetList(key, out assoc_list);
    }

    public IReadOnlyList<T> GetList<T>(string key)
    {
        var value = this[key];
        return (IReadOnlyList<T>)value;
    }

    /// <summary>
    /// Returns an empty array, not null, when the key is absent, so callers can enumerate the
    /// result directly.
    /// </summary>
    public IReadOnlyList<T> GetListOrNull<T>(string key)
    {
        if (!TryGetList<T>(key, out var list))
            return Array.Empty<T>();
        return list;
    }

    /// <summary>
    /// The stored value must be a list of objects, as ReadList produces. Each element is cast to T
    /// and copied into a fresh array, so an element of another type throws InvalidCastException,
    /// and changes to the result never reach the Assoc.
    /// </summary>
    public bool TryGetList<T>(
        string key, [MaybeNullWhen(false)] out IReadOnlyList<T> list)
    {
        if (_data.ContainsKey(key))
        {
            var non_generic_list = (IReadOnlyList<object>)_data[key];
            list = non_generic_list.Cast<T>().ToArray();
            return true;
        }

        list = null;
        return false;
    }

    public IEnumerable<object> Keys => _data.Keys;
    public IEnumerable<object> Values => _data.Values;
    public int Count => _data.Count;

    public bool ContainsKey(object key)
    {
        return _data.ContainsKey(key);
    }

    public IEnumerator<KeyValuePair<object, object>> GetEnumerator()
    {
        return _data.GetEnumerator();
    }

    public bool TryGetValue(object key, out object value)
    {
        return _data.TryGetValue(key, out value!);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return ((System.Collections.IEnumerable)_data).GetEnumerator();
    }

    /// <summary>
    /// Keys use default object equality, so a string key matches by text, but a key parsed as a
    /// number is stored as a long and is not found by the string-keyed getters.
    /// </summary>
    private readonly Dictionary<object, object> _data = new();
}
