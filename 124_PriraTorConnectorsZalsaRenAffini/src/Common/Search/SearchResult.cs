/*
 * Holds one page of typed search results; TotalPages rounds up, so 45 elements at a page size of
 * 20 give 3 pages.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;

public class SearchResult<T>
{
    public int Page
    {
        get;
        set;
    }

    public int PageSize { get; set; }

    public int TotalPages => (int)Math.Ceiling((double)TotalElements / PageSize);

    public int TotalElements
    {
        get;
        set;
    }

    public IEnumerable<T>? Items
    {
        get;
        set;
    }
}
