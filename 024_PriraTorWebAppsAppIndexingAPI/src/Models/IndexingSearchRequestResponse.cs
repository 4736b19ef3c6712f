/*
 * Search response with a total count and a result list; Results starts empty, and TotalCount is a
 * separate long, not derived from it.
 */
using System.Collections.Generic;
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class IndexingSearchRequestResponse
    {
        public long TotalCount { get; set; }
        public List<Requests.IndexingSearchResult> Results { get; set; } = new List<Requests.IndexingSearchResult>();
    }
}
