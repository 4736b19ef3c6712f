/*
 * Serialisable record pairing a completed document with its completion date string.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class CompletedDocumentResultStorageModel
{
    public required string DateCompleted { get; init; }
    public required BatchDocumentStorageModel Document { get; init; }
}
