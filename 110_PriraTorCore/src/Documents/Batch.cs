/*
 * Models a batch of documents whose document and page contents live in a list of snapshots, which
 * gives undo and redo. Documents, DeletedPages, Pages and the other page accessors all read
 * through CurrentSnapshot, which is picked by _snapshotIndex, so undo and redo only move that
 * index. AddSnapshot drops any redo snapshots, clones the current one and makes the clone current.
 * _earliestUndoIndex is the floor that Undo and UndoAll stop at. A batch needs at least one
 * snapshot before any of these reads; CreateNew supplies one, and RestoreExisting takes them from
 * the caller.
 */
using PriraTor.Core.Documents.Managers;
using PriraTor.Documents;
using PriraTor.Primitives.Extensions;
using NodaTime;

#nullable enable

namespace PriraTor.Core.Documents
{
    public class Batch
    {
        public Guid Guid { get; set; }

        public BatchIdentifiers? Id { get; set; }

        public string BaseImportFolder { get; set; } = string.Empty;

        public Instant DateCreated { get; set; }

        /// <summary>
        /// Kept on the batch rather than in a snapshot, so undo and redo never take back a
        /// completed document.
        /// </summary>
        public List<CompletedDocumentResult> CompletedDocuments { get; private set; } = [];

        public BatchSources InitialSource { get; set; }

        public DocumentBarcodeSummary? BarcodeSummary { get; set; }

        public int OriginalPageCount { get; set; }

        /// <summary>
        /// Left null by CreateNew when no creator is passed, despite the non-nullable type.
        /// </summary>
        public IBatchExtendedProperties ExtendedProperties { get; set; }

        #region Snapshots

        /// <summary>
        /// Empty by default, so a Batch built with new instead of a factory has no snapshot, and
        /// CurrentSnapshot throws ArgumentOutOfRangeException.
        /// </summary>
        private List<BatchSnapshot> _snapshots = [];

        /// <summary>
        /// When snapshots are being used (undo/redo feature) then this is the snapshot of data for the current point in
        /// time. When snapshots are disabled, this is a really handy place to store the data for the current revision
        /// that simplifies access to those values.
        /// </summary>
        public BatchSnapshot CurrentSnapshot => _snapshots[_snapshotIndex];

        /// <summary>
        /// Floor for Undo, UndoAll and CanUndo; LockUndoHistory raises it to the current index so
        /// earlier snapshots can no longer be reached.
        /// </summary>
        int _earliestUndoIndex;
        int _snapshotIndex;

        public int Revision => CurrentSnapshot.Revision;

        #endregion

        public InputDocument? PrimaryInputDocument { get; set; }

        /// <summary>
        /// Neither factory sets this, so it stays null until assigned; Clone copies it with a null
        /// check.
        /// </summary>
        public List<BatchSerialisationRecord> SerialisationHistory { get; set; }

        public List<DeletedDocumentPage> DeletedPages { get { return CurrentSnapshot.DeletedPages; } }

        public List<BatchDocument> Documents { get { return CurrentSnapshot.Documents; } }

        public IEnumerable<DocumentPage> Pages() => CurrentSnapshot.Pages();

        public int PageCount() => CurrentSnapshot.PageCount();

        public int ViewedPageIndex => CurrentSnapshot.ViewedPageIndex;

        public IEnumerable<SourceFile> SourceDocumentsInUse() => CurrentSnapshot.SourceDocumentsInUse();

        public List<InputDocument>? InputDocuments { get; set; }

        /// <summary>
        /// Subtracts each document's page count until the index falls inside one. With documents of
        /// 3 and 2 pages, index 4 becomes 1 in the second document, giving DocumentIndex 1 and
        /// DocumentPageIndex 1. An index at or past the total page count returns null.
        /// </summary>
        public BatchToDocumentPageMapping? LookupPage(int batch_page_index)
        {
            var remaining_skipped = batch_page_index;

            for (int document_index = 0; document_index < Documents.Count; document_index++)
            {
                var document = Documents[document_index];

                if (remaining_skipped < document.Pages.Count)
                {
                    return new BatchToDocumentPageMapping { DocumentIndex = document_index, DocumentPageIndex = remaining_skipped, BatchPageIndex = batch_page_index, Document = document, Page = document.Pages[remaining_skipped] };
                }

                remaining_skipped -= document.Pages.Count;
            }

            return null;
        }

        /// <summary>
        /// Lazily yields every page in batch order, and the batch page index keeps counting across
        /// documents; for 3 and 2 pages it runs 0 to 4.
        /// </summary>
        public IEnumerable<BatchToDocumentPageMapping> LookupPages()
        {
            var batch_page_index = 0;

            for (var document_index = 0; document_index < Documents.Count; document_index++)
            {
                BatchDocument document = Documents[document_index];

                for (int document_page_index = 0; document_page_index < document.Pages.Count; document_page_index++)
                {
                    yield return new BatchToDocumentPageMapping { DocumentIndex = document_index, DocumentPageIndex = document_page_index, BatchPageIndex = batch_page_index++, Document = document, Page = document.Pages[document_page_index] };
                }
            }
        }

        public bool CanUndo => _snapshots.Count > 0 && _snapshotIndex > _earliestUndoIndex;

        public bool CanRedo => _snapshots.Count > 0 && _snapshotIndex + 1 < _snapshots.Count;

        /// <summary>
        /// Steps back one snapshot but never below the floor. From index 2 with a floor of 2, the
        /// index stays at 2.
        /// </summary>
        public int Undo() => _snapshotIndex = Math.Max(_snapshotIndex - 1, _earliestUndoIndex);

        /// <summary>
        /// Clamps to the last snapshot, so with 4 snapshots, redoing at index 3 leaves it at 3.
        /// </summary>
        public int Redo() => _snapshotIndex = Math.Min(_snapshotIndex + 1, Math.Max(_snapshots.Count - 1, 0));

        public void UndoTo(int snapshot_index)
        {
            if (snapshot_index < _earliestUndoIndex)
            {
                throw new InvalidOperationException("Cannot undo beyond earliest snapshot");
            }

            // Lands one below the given index, floored at 0, so UndoTo(3) makes snapshot 2
            // current.
            _snapshotIndex = Math.Max(snapshot_index - 1, 0);
        }

        public int UndoAll() => _snapshotIndex = _earliestUndoIndex;

        public int RedoAll() => _snapshotIndex = Math.Max(_snapshots.Count - 1, 0);

        public void LockUndoHistory() => _earliestUndoIndex = _snapshotIndex;

        public void ClearRedo()
        {
            if (CanRedo)
            {
                int start_index = _snapshotIndex + 1;

                // Removes every snapshot after the current one. With 5 snapshots at index 2,
                // RemoveRange(3, 2) removes indices 3 and 4.
                _snapshots.RemoveRange(start_index, _snapshots.Count - start_index);
            }
        }

        public int AddSnapshot(string description, int viewed_page_index)
        {
            ClearRedo();

            var current_snapshot = CurrentSnapshot;

            // Written into the outgoing snapshot before cloning, so undoing back to it restores
            // the page being viewed at that point.
            current_snapshot.ViewedPageIndex = viewed_page_index;

            // The clone keeps the current Revision, because MemberwiseClone copies it and nothing
            // here changes it.
            var new_snapshot = current_snapshot.Clone();

            new_snapshot.Description = description;
            new_snapshot.DateTaken = SystemClock.Instance.GetCurrentInstant();

            _snapshots.Add(new_snapshot);

            _snapshotIndex = _snapshots.Count - 1;

            return _snapshotIndex;
        }

        /// <summary>
        /// Hands out the live snapshot list, not a copy, so changes to it alter this batch's
        /// history.
        /// </summary>
        public (List<BatchSnapshot> current_snapshots, int current_snapshot_index, int earliest_undo_index) ExtractUndoHistory() => (_snapshots, _snapshotIndex, _earliestUndoIndex);

        public Batch Clone()
        {
            // Shallow copy first; the lists are then replaced so adding to or removing from the
            // clone's lists leaves the original's unchanged. Snapshots are cloned deeply, while
            // completed results, input documents and history entries are shared references.
            var clone = MemberwiseClone() as Batch;

            clone.CompletedDocuments = CompletedDocuments.ToList();
            clone._snapshots = _snapshots?.Select(snapshot => snapshot.Clone()).ToList() ?? [];
            clone.InputDocuments = InputDocuments?.ToList();
            clone.SerialisationHistory = SerialisationHistory?.ToList();

            return clone;
        }

        /// <summary>
        /// Construct a new batch with no loading of history, for use when certain the batch won't get saved.
        /// </summary>
        public static Batch CreateNew(BatchSources initial_source, string base_import_folder, Func<IBatchExtendedProperties>? batch_extended_properties_creator = null)
        {
            var batch = new Batch
            {
                Guid = Guid.NewGuid(),
                DateCreated = SystemClock.Instance.GetCurrentInstant(),
                InitialSource = initial_source,
                BaseImportFolder = base_import_folder,
                ExtendedProperties = batch_extended_properties_creator is null ? null : batch_extended_properties_creator()
            };

            // One snapshot at revision 0; the undo floor keeps its default of 0.
            batch._snapshots = new List<BatchSnapshot>(1) { BatchSnapshot.CreateNew(0) };
            batch._snapshotIndex = 0;
            batch.InputDocuments = new List<InputDocument>();

            return batch;
        }

        /// <summary>
        /// Builds an existing batch with no loading or saving of history.
        /// </summary>
        public static Batch RestoreExisting(
            Guid guid, BatchIdentifiers id, Instant date_created, BatchSources initial_source, List<CompletedDocumentResult> completed_documents, DocumentBarcodeSummary barcode_summary, string base_import_folder,
            int original_page_count, IBatchExtendedProperties extended_properties, InputDocument? primary_input_document, List<InputDocument> input_documents, List<BatchSnapshot> snapshots, int snapshot_index, int earliest_undo_index) =>
            new()
            {
                Guid = guid,
                Id = id,
                DateCreated = date_created,
                InitialSource = initial_source,
                CompletedDocuments = completed_documents,
                BarcodeSummary = barcode_summary,
                BaseImportFolder = base_import_folder,
                OriginalPageCount = original_page_count,
                ExtendedProperties = extended_properties,
                PrimaryInputDocument = primary_input_document,
                InputDocuments = input_documents,
                _snapshots = snapshots,
                _snapshotIndex = snapshot_index,
                _earliestUndoIndex = earliest_undo_index
            };

        public IEnumerable<SourceFile> PartiallyProfiledSourceFiles()
        {
            var sources_in_use = SourceDocumentsInUse();
            // Collects the parent source files of archived documents, or an empty set when there
            // are none.
            var archived_sources = CompletedDocuments?.SelectMany(document => document.Document.ParentSourceDocuments) ?? Array.Empty<SourceFile>();

            // Source files still used by open documents that completed documents have also drawn
            // from, compared with SourceFile's own equality.
            return sources_in_use.Intersect(archived_sources);
        }

        public BatchDocument FirstOutputDocument()
        {
            // First throws InvalidOperationException when every document is a separator or there
            // are none.
            return Documents.First(d => d.OutputDocumentType != OutputDocumentTypes.Separator);
        }

        public void MarkDocumentCompleted(BatchDocument document)
        {
            // Only records the completion; the document stays in Documents.
            CompletedDocuments.Add(new CompletedDocumentResult { DateCompleted = SystemClock.Instance.GetCurrentInstant(), Document = document });
        }
    }

    /// <summary>
    /// Value and GetPreview both join Prefix to the suffix's text; a null suffix leaves only
    /// Prefix, since string concatenation treats null as empty.
    /// </summary>
    public class BatchIdentifiers
    {
        public required string Prefix { get; init; }
        public required IDocumentIdentifier IncrementingSuffix { get; init; }
        public string ServerAllocatedId { get; set; } = string.Empty;

        /// <summary>
        /// E.g. 'F-16886'
        /// </summary>
        public string Value => Prefix + IncrementingSuffix?.GetValue();

        /// <summary>
        /// E.g. 'F-{0}'
        /// </summary>
        public string GetPreview() => Prefix + IncrementingSuffix?.GetPreview();
    }
}
