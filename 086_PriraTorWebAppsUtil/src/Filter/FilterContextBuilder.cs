/*
 * Collects filter methods and data members, then Build wraps those same two collections rather
 * than copies of them, so members added after Build also appear in the built context. Each add
 * method returns the builder for chaining. The constructor is internal, so callers get a builder
 * from FilterContextBuilderFactory.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Methods;

namespace PriraTor.WebApps.Util.Filter;

// Inside PriraTor.WebApps.Util, "Enumerable" would name the PriraTor.WebApps.Util.Enumerable
// namespace; this alias points it back at System.Linq.Enumerable.
using Enumerable = System.Linq.Enumerable;

public sealed class FilterContextBuilder
{
    private readonly FilterMethodCollection _methods;
    private readonly FilterMemberCollection _members;

    /// <summary>
    /// Null for either argument starts that collection empty.
    /// </summary>
    internal FilterContextBuilder(IEnumerable<IFilterMethod> methods = null, IEnumerable<IFilterData> members = null)
    {
        _methods = new FilterMethodCollection(methods ?? Enumerable.Empty<IFilterMethod>());
        _members = new FilterMemberCollection(members ?? Enumerable.Empty<IFilterData>());
    }

    public FilterContextBuilder AddMethod(IFilterMethod method)
    {
        _methods.Add(method);
        return this;
    }

    public FilterContextBuilder AddMember(IFilterData member)
    {
        _members.Add(member);
        return this;
    }

    // ReSharper disable once UnusedMethodReturnValue.Global
    public FilterContextBuilder AddMember<T>(string id, T value)
    {
        _members.Add(new FilterPrimitive<T>(id, value));
        return this;
    }

    /// <summary>
    /// Remove is only called after a member with a matching Name is found, so asking for an absent
    /// id leaves the builder as it was.
    /// </summary>
    public FilterContextBuilder TryRemoveMember(string id)
    {
        if (_members.Any(y => y.Name == id))
        {
            _members.Remove(id);
        }

        return this;
    }
    
    public IFilterContext Build()
    {
        return new FilterContext(_methods, _members);
    }

    private class FilterContext : IFilterContext
    {
        public FilterContext(IFilterMethodCollection methods, IFilterMemberCollection members)
        {
            Methods = methods;
            Members = members;
        }

        public IFilterMethodCollection Methods { get; }
        public IFilterMemberCollection Members { get; }
    }
}
