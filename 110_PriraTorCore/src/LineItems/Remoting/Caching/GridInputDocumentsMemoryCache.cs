/*
 * Cached grid input documents, keyed by strings compared case-insensitively under the current
 * culture, with a nullable last-updated time that callers set.
 */
namespace PriraTor.Core.LineItems.Remoting.Caching;

public class GridInputDocumentsMemoryCache
{
    public GridInputDocumentsMemoryCache()
    {
        this.Items = new Dictionary<string, GridInputDocumentCacheItem>(StringComparer.CurrentCultureIgnoreCase);
    }

    public DateTimeOffset? LastUpdated { get; set; }

    public IDictionary<string, GridInputDocumentCacheItem> Items { get; }
}
