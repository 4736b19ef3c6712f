/*
 * Holds filter methods keyed by Name so the indexer can find a method by name. The constructor
 * adds each given method. Add returns false instead of throwing when a name is already taken, so
 * the first method with a name wins. Names are matched case-sensitively by the default string
 * comparer. An unknown name yields null, and enumeration yields the stored methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PriraTor.WebApps.Util.Filter.Methods;

internal sealed class FilterMethodCollection : IFilterMethodCollection, IEnumerable<IFilterMethod>
{
    private readonly Dictionary<string, IFilterMethod> _dict =
        new();


    internal FilterMethodCollection(IEnumerable<IFilterMethod> filterMethods = null)
    {
        if (filterMethods == null)
        {
            return;
        }
        foreach (var item in filterMethods)
        {
            Add(item);
        }
    }

    IEnumerator<IFilterMethod> IEnumerable<IFilterMethod>.GetEnumerator() => _dict.Values.GetEnumerator();

    internal bool Add(IFilterMethod method)
    {
        try
        {
            _dict.Add(method.Name, method);
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    public IFilterMethod this[string id] => GetValue(id);

    private IFilterMethod GetValue(string id)
    {
        if (_dict.TryGetValue(id, out var method))
        {
            return method;
        }
        return null;
    }

    public IEnumerator GetEnumerator() => _dict.Values.GetEnumerator();
}
