/*
 * Holds one page of search results, with its page number, page size and overall element count.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search
{
    public class SearchResult<T>
    {
        public int Page { get; set; }
        public int PageSize { get; set; }
        public int TotalPages
        {
            get
            {
                // Rounds up: 25 elements at page size 10 gives 3 pages. PageSize must be non-zero
                // for a meaningful count.
                return (int)Math.Ceiling((double)TotalElements / (double)PageSize);
            }
        }
        public int TotalElements { get; set; }

        public IEnumerable<T> Items { get; set; }
    }
}
