/*
 * Serialisable snapshot of a batch at one revision, with its documents, deleted pages and the page
 * index being viewed.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class BatchSnapshotStorageModel
{
    public required int Revision { get; init; }
    public required string Description { get; init; }
    /// <summary>
    /// The date is kept as a string.
    /// </summary>
    public required string DateTaken { get; init; }
    public required int ViewedPageIndex { get; init; }
    public required BatchDocumentStorageModel[] Documents { get; init; }
    public required DeletedDocumentPageStorageModel[] DeletedPages { get; init; }
}
