/*
 * Holds the barcode search settings for a batch: a header barcode, two document barcodes, a fixed
 * page count, an exception-routing flag and a maximum page size.
 */
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Drawing;

namespace PriraTor.Core.Documents
{
    public class BatchBarcodeSearchOptions
    {
        public int FixedPageCount { get; set; }
        public bool RouteOnlyExceptionDocuments { get; set; }
        public BarcodeSearchOptions? BatchHeaderBarcodeSearchOptions { get; set; }
        public BarcodeSearchOptions? DocumentBarcode1SearchOptions { get; set; }
        public BarcodeSearchOptions? DocumentBarcode2SearchOptions { get; set; }
        public PaperSizes MaxPageSize { get; set; }

        /// <summary>
        /// Yields only the options that are set, always in header, document 1, document 2 order. It
        /// is re-evaluated on each enumeration, so later changes to the properties show up.
        /// </summary>
        public IEnumerable<BarcodeSearchOptions> AllBarcodeSearchOptions
        {
            get
            {
                if (BatchHeaderBarcodeSearchOptions is not null)
                {
                    yield return BatchHeaderBarcodeSearchOptions;
                }

                if (DocumentBarcode1SearchOptions is not null)
                {
                    yield return DocumentBarcode1SearchOptions;
                }

                if (DocumentBarcode2SearchOptions is not null)
                {
                    yield return DocumentBarcode2SearchOptions;
                }
            }
        }
    }
}
