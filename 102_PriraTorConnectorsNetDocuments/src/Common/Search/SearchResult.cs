/*
 * Holds one page of typed search results plus paging totals.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.NetDocuments.Common.Search
{
    public class SearchResult<T>
    {
        public int Page { get; set; }

        public int PageSize { get; set; }

        /// <summary>
        /// Rounds up: 25 elements with PageSize 10 give 3 pages.
        /// </summary>
        public int TotalPages => (int)Math.Ceiling(TotalElements / (double)PageSize);

        public int TotalElements { get; set; }

        public IEnumerable<T> Items { get; set; }
    }
}
