/*
 * One page of results plus paging counts. TotalPages rounds up, e.g. 21 elements at PageSize 10
 * gives 3.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.IxmeVex.Common.Search;

public class SearchResult<T>
{
    public int Page { get; set; }
    public int PageSize { get; set; }
    public int TotalPages => (int)Math.Ceiling((double)TotalElements / PageSize);
    public int TotalElements { get; set; }
    public IEnumerable<T> Items { get; set; }
}
