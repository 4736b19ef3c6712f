/*
 * Pairs a server copy of an output document configuration with the byte-array row version received
 * for it; both are fixed at construction.
 */
namespace PriraTor.Core.LineItems.Remoting.Caching;

using PriraTor.Configuration.Models;

public class GridOutputDocumentCacheItem
{
    public GridOutputDocumentCacheItem(GridOutputDocumentConfiguration document, byte[] row_version)
    {
        this.Document = document;
        this.RowVersion = row_version;
    }

    public GridOutputDocumentConfiguration Document { get; }

    public byte[] RowVersion { get; }
}
