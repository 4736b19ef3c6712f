/*
 * Pairs a server copy of an output document configuration with its row version as a nullable
 * string; the row version stays settable after construction, while the document reference is
 * fixed.
 */
namespace PriraTor.Core.LineItems.Remoting.Caching
{
    public class GridOutputDocumentCacheItem
    {
        public GridOutputDocumentCacheItem(PriraTor.Configuration.Models.GridOutputDocumentConfiguration document, string? row_version)
        {
            Document = document;
            RowVersion = row_version;
        }

        public PriraTor.Configuration.Models.GridOutputDocumentConfiguration Document { get; }

        public string? RowVersion { get; set; }
    }
}
