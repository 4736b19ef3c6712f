/*
 * Three identifiers of one document: within its batch, global, and global for the day.
 */
using PriraTor.Documents;

namespace PriraTor.Kfis.Models
{
    /// <summary>
    ///     Document Identifier model interface.
    /// </summary>
    public interface IDocumentIdentifiers
    {
        IDocumentIdentifier BatchDocumentId { get; }

        IDocumentIdentifier GlobalDocumentId { get; }
        IDocumentIdentifier GlobalDocumentIdForDay { get; }
    }
}
