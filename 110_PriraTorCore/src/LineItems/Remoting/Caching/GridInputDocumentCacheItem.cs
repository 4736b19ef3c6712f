/*
 * Pairs a grid input document configuration with the row version bytes it was cached with. Both
 * are set once, at construction.
 */
namespace PriraTor.Core.LineItems.Remoting.Caching;

using PriraTor.Configuration.Models;

public class GridInputDocumentCacheItem
{
    public GridInputDocumentCacheItem(GridInputDocumentConfiguration document, byte[] row_version)
    {
        this.Document = document;
        this.RowVersion = row_version;
    }

    public GridInputDocumentConfiguration Document { get; }

    public byte[] RowVersion { get; }
}
