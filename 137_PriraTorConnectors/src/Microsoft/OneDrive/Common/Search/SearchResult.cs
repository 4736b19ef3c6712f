/*
 * One page of search results with its paging counts. TotalPages rounds up, so 45 elements at
 * PageSize 20 give 3 pages.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Microsoft.OneDrive.Common.Search
{
    public class SearchResult<T>
    {
        public int Page { get; set; }

        public int PageSize { get; set; }

        public int TotalPages => (int)Math.Ceiling((double)TotalElements / PageSize);

        public int TotalElements { get; set; }

        public IEnumerable<T> Items { get; set; }
    }
}
