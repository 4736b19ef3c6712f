/*
 * Holds cache items keyed by string, ignoring case under the current culture, plus a nullable
 * last-update time that callers set and read.
 */
namespace PriraTor.Core.LineItems.Remoting.Caching;

public class GridOutputDocumentsMemoryCache
{
    public GridOutputDocumentsMemoryCache()
    {
        this.Items = new Dictionary<string, GridOutputDocumentCacheItem>(StringComparer.CurrentCultureIgnoreCase);
    }

    public DateTimeOffset? LastUpdated { get; set; }

    public IDictionary<string, GridOutputDocumentCacheItem> Items { get; }
}
