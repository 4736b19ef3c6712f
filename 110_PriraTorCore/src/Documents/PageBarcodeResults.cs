/*
 * Holds one page's three barcode search results and classifies the page from them, so a page
 * counts as a batch header or a document header depending on which searches found barcodes.
 */
using PriraTor.Core.Recognition.Barcode;

namespace PriraTor.Core.Documents;

public class PageBarcodeResults
{
    public BarcodeSearchResult BatchHeaderResult { get; set; }
    public BarcodeSearchResult DocumentResult1 { get; set; }
    public BarcodeSearchResult DocumentResult2 { get; set; }

    public bool IsBatchHeader => BatchHeaderResult?.BarcodeResults?.Any() ?? false;

    public bool IsDocumentHeader
    {
        get
        {
            if (IsBatchHeader || !(DocumentResult1?.BarcodeResults?.Any() ?? false)) return false;

            // With DocumentResult1 hits and no batch header, a null DocumentResult2 still makes a
            // document header, but a present DocumentResult2 with no barcodes does not.
            return DocumentResult2 != null ? (DocumentResult2?.BarcodeResults?.Any() ?? false) : true;
        }
    }
}
