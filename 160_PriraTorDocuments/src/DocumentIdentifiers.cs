using PriraTor.Documents.Abstractions;

namespace PriraTor.Documents
{
    /// <summary>
    /// Types of Document ID
    /// </summary>
    public class DocumentIdentifiers
    {
        /// <summary>
        /// Document ID assigned within Batch.
        /// </summary>
        public IDocumentIdentifier BatchDocumentId { get; init; }
        /// <summary>
        /// Document ID which is global for all Doucument ID's captured (Will be unique globally).
        /// </summary>
        public IDocumentIdentifier GlobalDocumentId { get; init; }
        /// <summary>
        /// Document ID which is unique every Document Type created.
        /// </summary>
        public IDocumentIdentifier GlobalDocumentIdForDay { get; init; }
        /// <summary>
        /// Document ID which is assigned on the Server.
        /// </summary>
        public string ServerAllocatedId { get; init; }
    }
}
