/*
 * Serialisable record of a deleted page with its former positions, the deletion date and reason,
 * and its owning document's Guid.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class DeletedDocumentPageStorageModel
{
    public required DocumentPageStorageModel Page { get; init; }
    /// <summary>
    /// The three indexes are stored independently; nothing here keeps them consistent.
    /// </summary>
    public required int DocumentIndex { get; init; }
    public required int DocumentPageIndex { get; init; }
    public required int BatchPageIndex { get; init; }
    public required string DeletedDate { get; init; }
    public required string Reason { get; init; }
    public required Guid DocumentGuid { get; init; }
}
