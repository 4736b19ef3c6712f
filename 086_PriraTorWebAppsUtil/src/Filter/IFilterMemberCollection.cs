/*
 * Enumerable filter data members that can also be looked up by string key.
 */
using System.Collections;
using System.Collections.Generic;

namespace PriraTor.WebApps.Util.Filter;

public interface IFilterMemberCollection : IEnumerable<IFilterData>
{
    IFilterData this[string key] { get; }
}
