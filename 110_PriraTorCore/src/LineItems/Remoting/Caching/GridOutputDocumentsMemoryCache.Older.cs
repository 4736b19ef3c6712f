/*
 * Passes the name "GridOutputDocuments" to its base and holds cache items in a case-sensitive
 * string-keyed dictionary that callers may replace or null.
 */
using System.Collections.Generic;

namespace PriraTor.Core.LineItems.Remoting.Caching
{
    public class GridOutputDocumentsMemoryCache : MemoryCacheBase
    {
        public GridOutputDocumentsMemoryCache() : base("GridOutputDocuments")
        {
            Items = new Dictionary<string, GridOutputDocumentCacheItem>();
        }

        public Dictionary<string, GridOutputDocumentCacheItem>? Items { get; set; }
    }
}
