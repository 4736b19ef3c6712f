using System;
using System.Collections.Generic;

namespace PriraTor.Collections;

/// <summary>
/// Given a naming convention or making it easier to declare code referencing
/// a string dictionary that is always case insensitive
///
/// Exmaple:
///   var dic = new InvariantCaseInsensitiveDictionary&lt;string&gt;();
/// </summary>
/// <typeparam name="TValue"></typeparam>
public class InvariantCaseInsensitiveDictionary<TValue> : Dictionary<String, TValue>
{
    /// <summary>
    /// Invariant culture keeps key matching independent of the thread culture, unlike
    /// CaseInsensitiveDictionary.
    /// </summary>
    public InvariantCaseInsensitiveDictionary()
        : base(StringComparer.InvariantCultureIgnoreCase) { }

    public InvariantCaseInsensitiveDictionary(int capacity)
        : base(capacity, StringComparer.InvariantCultureIgnoreCase) { }

    /// <summary>
    /// The copied keys are rehashed under the invariant comparer; keys differing only by case throw
    /// a duplicate-key error.
    /// </summary>
    public InvariantCaseInsensitiveDictionary(Dictionary<String, TValue> dictionary)
        : base(dictionary, StringComparer.InvariantCultureIgnoreCase) { }

    public InvariantCaseInsensitiveDictionary<TValue> Clone()
    {
        return new InvariantCaseInsensitiveDictionary<TValue>(this);
    }
}
