/*
 * Search response with a total count and a results list that starts empty.
 */
using System.Collections.Generic;
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class SearchRequestResponse
    {
        public long TotalCount { get; set; }
        public List<Requests.SearchResult> Results { get; set; } = new List<Requests.SearchResult>();
    }
}
