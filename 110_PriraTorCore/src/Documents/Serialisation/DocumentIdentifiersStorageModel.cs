/*
 * Serialisable document identifiers; each is optional and stays null when not set.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class DocumentIdentifiersStorageModel
{
    public string BatchDocumentId { get; init; }
    public string GlobalDocumentId { get; init; }
    public string GlobalDocumentIdForDay { get; init; }
    public string ServerAllocatedId { get; init; }
}
