using System;
using System.Collections.Generic;

namespace PriraTor.Collections;

/// <summary>
/// Given a naming convention or making it easier to declare code referencing
/// a string dictionary that is always case insensitive
///
/// Exmaple:
///   var dic = new CaseInsensitiveDictionary&lt;string&gt;();
/// </summary>
/// <typeparam name="TValue"></typeparam>
public class CaseInsensitiveDictionary<TValue> : Dictionary<String, TValue>
{
    /// <summary>
    /// Keys compare by the current culture at each lookup, so the same key set can collide
    /// differently when the thread culture changes.
    /// </summary>
    public CaseInsensitiveDictionary()
        : base(StringComparer.CurrentCultureIgnoreCase) { }

    public CaseInsensitiveDictionary(int capacity)
        : base(capacity, StringComparer.CurrentCultureIgnoreCase) { }

    /// <summary>
    /// The source's own comparer is replaced; keys that were distinct only by case there make this
    /// constructor throw a duplicate-key error.
    /// </summary>
    public CaseInsensitiveDictionary(Dictionary<String, TValue> dictionary)
        : base(dictionary, StringComparer.CurrentCultureIgnoreCase) { }

    public CaseInsensitiveDictionary<TValue> Clone()
    {
        return new CaseInsensitiveDictionary<TValue>(this);
    }
}
