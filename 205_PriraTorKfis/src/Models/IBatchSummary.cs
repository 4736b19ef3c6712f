using PriraTor.Documents;

namespace PriraTor.Kfis.Models
{
    /// <summary>
    ///     Basic file based batch information interface.
    /// </summary>
    /// <remarks>
    ///     A batch source file is a single barcode page including the following key information
    ///     - Location from which the batch is imported from (network file share or blob storage)
    ///     - Original name of the barcode page imported
    ///     - Identifier of the batch
    ///     - Batch Barcode Values (if any)
    /// </remarks>
    public interface IBatchSummary
    {
        /// <summary>
        /// Barcode values read from the batch header page, if any.
        /// </summary>
        IDocumentBarcodeSummary HeaderBarcode { get; }

        /// <summary>
        ///     Base import folder the file is originally from.
        /// </summary>
        string BaseImportFolder { get; }

        /// <summary>
        ///     Batch identifier model.
        /// </summary>
        IBatchIdentifier Id { get; }

        /// <summary>
        ///     No. of pages in the source file being imported. 
        /// </summary>
        int OriginalPageCount { get; }
    }
}
