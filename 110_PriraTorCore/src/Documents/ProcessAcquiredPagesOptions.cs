using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Documents;
using PriraTor.Images.Drarivan;
using System.Drawing;

namespace PriraTor.Core.Documents
{
    /// <summary>
    /// Settings for processing pages that have just been acquired into a batch, covering document
    /// detection, barcode masks, enhancement, redaction and progress.
    /// </summary>
    public class ProcessAcquiredPagesOptions
    {
        public required BatchContext BatchContext { get; init; }
        public required DocumentDetectionMethods DocumentDetectionMethods { get; init; }
        public required int FixedPageCount { get; init; }
        public required decimal SeparatorPageSearchAreaPercent { get; init; }
        public required double SeparatorPageWhitePercentLimit { get; init; }
        public required Func<IDocumentExtendedProperties> ExtendedPropertiesCreator { get; init; }
        /// <summary>
        /// Builds batch barcode search options for a given page area.
        /// </summary>
        public required Func<Rectangle, BatchBarcodeSearchOptions> GetBatchBarcodeSearchOptions { get; init; }
        public BatchHeaderBarcodeValueMasks BatchHeaderMasks { get; init; }
        public required DocumentBarcodeValueMasks DocumentBarcodeMasks { get; init; }
        /// <summary>
        /// Unlike the document barcode check, this one is optional and defaults to not failing.
        /// </summary>
        public bool FailIfFirstPageIsMissingBatchHeaderBarcode { get; init; } = false;
        public required bool FailIfMissingExpectedDocumentBarcode { get; init; }
        public required EnhanceProfileConfiguration EnhancementProfile { get; init; }
        /// <summary>
        /// Left null when no automatic redaction is wanted.
        /// </summary>
        public AutoRedactWordsOptions RedactionOptions { get; set; } = null;
        public required ImageSaveOptions BitmapRenderSaveOptions { get; init; }
        public required IItemProgressFactory ItemProgressFactory { get; init; }
        public required IPatternRedactionResultFilterFactory PatternRedactionResultFilterFactory { get; init; }
        /// <summary>
        /// If set, the pre-processing steps are used for the image passed to OCR.
        /// </summary>
        public required bool UseImageCleanupForOcr { get; init; }
        /// <summary>
        /// Set when the scan's demarcation sheet asked for the scanned batch to be cancelled.
        /// </summary>
        public bool DemarcationSheetCancel { get; init; }
        /// <summary>
        /// Set when the scan's demarcation sheet asked for the pages to be scanned again.
        /// </summary>
        public bool DemarcationSheetReScan { get; init; }
    }
}
