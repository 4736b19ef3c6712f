/*
 * Serialisable root form of a batch: identity and creation details, source files and input
 * documents, scan sources, completed documents, snapshots with undo position, save history and job
 * properties.
 */
using PriraTor.Documents;

namespace PriraTor.Core.Documents.Serialisation;

public class BatchStorageModel
{
    public required Guid Guid { get; init; }
    public BatchIdentifiersStorageModel BatchIdentifiers { get; init; }
    /// <summary>
    /// Dates are held as strings here, as in the other storage models.
    /// </summary>
    public required string DateCreated { get; init; }
    public required BatchSources InitialSource { get; init; }
    public CompletedDocumentResultStorageModel[] CompletedDocuments { get; init; }
    public DocumentBarcodeSummaryStorageModel BarcodeSummary { get; init; }
    public required string BaseFolder { get; init; }
    public required int OriginalPageCount { get; init; }
    public InputDocumentReferenceStorageModel PrimaryInputDocument { get; init; }
    /// <summary>
    /// Snapshots is required, but nothing in this model ties SnapshotIndex or EarliestUndoIndex to
    /// its bounds; code that reads them must check.
    /// </summary>
    public required BatchSnapshotStorageModel[] Snapshots { get; init; }
    public InputDocumentReferenceStorageModel[] InputDocuments { get; init; }
    public required SourceFileStorageModel[] SourceFiles { get; init; }
    public ScanSourceStorageModel[] ScanSources { get; init; }
    public required int EarliestUndoIndex { get; init; }
    public required int SnapshotIndex { get; init; }
    public BatchSerialisationRecordStorageModel[] SerialisationHistory { get; init; }
    public JobBatchExtendedProperties JobBatchExtendedProperties { get; init; }
}
