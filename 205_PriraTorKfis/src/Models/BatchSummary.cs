using PriraTor.Documents;

namespace PriraTor.Kfis.Models
{
    public class BatchSummary : IBatchSummary
    {
        /// <summary>
        /// Value of the batch header barcode
        /// </summary>
        public IDocumentBarcodeSummary? HeaderBarcode { get; set; }
        public required string BaseImportFolder { get; init; }
        /// <summary>
        /// This is non-null only by convention and must be assigned before it is read.
        /// </summary>
        public IBatchIdentifier Id { get; set; } = null!;

        /// <summary>
        /// The determined total number of pages that compose this whole batch before combining small/secondary documents
        /// </summary>
        public int OriginalPageCount { get; set; } = 0;
    }
}
