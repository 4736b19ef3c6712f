using PriraTor.Documents;

namespace PriraTor.Kfis.Models
{
    /// <summary>
    ///     Basic file based document information interface.
    /// </summary>
    /// <remarks>
    ///     A document source file is a single file including the following key information
    ///     - Location from which the document is imported from (network file share or blob storage)
    ///     - Original name of the file imported
    ///     - Identifiers of the document
    ///     - Document Barcode Values (if any)
    /// </remarks>
    public interface IDocumentSummary
    {
        /// <summary>
        /// Position of the document in its batch.
        /// </summary>
        int Number { get; }

        IDocumentIdentifiers Id { get; }

        IDocumentBarcodeSummary Barcode1 { get; }

        IDocumentBarcodeSummary Barcode2 { get; }

        /// <summary>
        /// InputPageCount and OutputPageCount are kept apart because the output may hold a
        /// different number of pages from the input.
        /// </summary>
        int InputPageCount { get; }
        
        int OutputPageCount { get; }

        /// <summary>
        ///     Page collection of the document.
        /// </summary>
        IDocumentPageCollection Pages { get; }

        /// <summary>
        ///     Base output folder for the document.
        /// </summary>
        string BaseOutputFolder { get; }
        /// <summary>
        /// The file the document was imported from.
        /// </summary>
        ISourceFile SourceImportFile { get; }

        /// <summary>
        ///     Document index file when the import is an PriraTor document index file.
        /// </summary>
        ISourceFile ImportedIndexFile { get; }
    }
}
