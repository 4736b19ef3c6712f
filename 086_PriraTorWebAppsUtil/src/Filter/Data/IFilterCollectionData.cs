/*
 * Filter data that is itself an indexed, enumerable sequence of child filter data.
 */
using PriraTor.WebApps.Bundle;
using System.Collections;
using System.Collections.Generic;

namespace PriraTor.WebApps.Util.Filter.Data;

public interface IFilterCollectionData : IFilterData, IEnumerable<IFilterData>
{
    public IFilterData this[int index] { get; }
}
