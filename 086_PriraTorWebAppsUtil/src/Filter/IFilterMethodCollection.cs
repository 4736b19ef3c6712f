/*
 * Enumerable filter methods that can also be fetched by string key.
 */
using System.Collections;
using System.Collections.Generic;

namespace PriraTor.WebApps.Util.Filter;

public interface IFilterMethodCollection : IEnumerable<IFilterMethod>
{
    IFilterMethod this[string key] { get; }
}
