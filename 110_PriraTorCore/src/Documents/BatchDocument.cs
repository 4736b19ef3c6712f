/*
 * A document within a batch snapshot: an ordered list of pages and its output type, with queries
 * over the source files behind those pages. Clone copies the pages deeply, and CloneAsNew also
 * gives the copy a new Guid and fresh extended properties. IsSourcedExclusivelyFromSingleFile uses
 * the page sources to decide whether this document alone, among both the open and the completed
 * documents of a batch, uses one file or one file's children.
 */
using PriraTor.Documents;
using NodaTime;

namespace PriraTor.Core.Documents
{
    public class BatchDocument : IBatchDocument
    {
        public required Guid Guid { get; set; }

        public int Revision { get; set; }

        public List<DocumentPage> Pages { get; set; } = [];

        public OutputDocumentTypes OutputDocumentType { get; set; }

        public DocumentIdentifiers? Id { get; set; }

        public DocumentBarcodeSummary? Barcode1Summary { get; set; }

        public DocumentBarcodeSummary? Barcode2Summary { get; set; }

        /// <summary>
        /// False only for Native output; every other type, including Separator, is treated as
        /// having a working render.
        /// </summary>
        public bool HasWorkingRender => OutputDocumentType != OutputDocumentTypes.Native;

        public IDocumentExtendedProperties? ExtendedProperties { get; set; }

        /// <summary>
        /// A page whose source file has no parent adds a null entry here.
        /// </summary>
        public IEnumerable<SourceFile> ParentSourceDocuments => Pages.Select(page => page.SourceDocument.SourceFile.ParentSourceFile).Distinct();

        public IEnumerable<SourceFile> SourceDocuments => Pages.Select(page => page.SourceDocument.SourceFile).Distinct();

        public IEnumerable<SourceFile> AllSourceDocuments => SourceDocuments.Concat(ParentSourceDocuments).Distinct();

        /// <summary>
        /// Pages without a source document or without companion files are skipped, so the result is
        /// never null, only possibly empty.
        /// </summary>
        public IEnumerable<SourceFile>? CompanionFiles => Pages.Where(page => page.SourceDocument?.CompanionFiles is not null).SelectMany(page => page.SourceDocument.CompanionFiles).Distinct();

        IReadOnlyList<DocumentPage> IBatchDocument.Pages => Pages;

        public int PageCount => Pages.Count();

        /// <summary>
        /// Pages and extended properties are cloned, while Id and the barcode summaries stay shared
        /// with the original.
        /// </summary>
        public BatchDocument Clone()
        {
            var clone = MemberwiseClone() as BatchDocument;

            clone.Pages = Pages?.Select(page => page.Clone()).ToList() ?? [];
            clone.ExtendedProperties = ExtendedProperties?.Clone();

            return clone;
        }

        public BatchDocument CloneAsNew(Func<IDocumentExtendedProperties>? extended_properties_creator)
        {
            // Replaces the copied Guid and extended properties, so the new document shares neither
            // identity nor extended state with the source.
            var correct_client_instance = Clone();

            correct_client_instance.Guid = Guid.NewGuid();
            correct_client_instance.ExtendedProperties = extended_properties_creator is null ? null : extended_properties_creator();

            return correct_client_instance;
        }

        public static BatchDocument CreateNew(OutputDocumentTypes output_document_type, Func<IDocumentExtendedProperties>? extended_properties_creator)
        {
            return new BatchDocument
            {
                Guid = Guid.NewGuid(),
                OutputDocumentType = output_document_type,
                ExtendedProperties = extended_properties_creator is null ? null : extended_properties_creator()
            };
        }

        /// <summary>
        /// This will return the source file that the current document contains pages of, if all its pages are from one source file.
        /// </summary>
        public SourceFile? GetOriginalImportFileOrNull(bool all_pages_must_be_sourced_from_import = false)
        {
            // True when the page's input came from import files or an import zip.
            static bool all(InputDocument source_document) => source_document.SourceFile.Source is FileSources.ImportFiles or FileSources.ImportZipFile;

            // In some cases we don't want to treat mixed source documents as an import.
            // Setting this optional parameter means we can differentiate new doucments added to a batch from existing documents.
            if (all_pages_must_be_sourced_from_import)
            {
                if (Pages.Any(page => !all(page.SourceDocument)))
                {
                    return null;
                }
            }

            // Without the flag, mixed sources still return the file of the highest-priority page;
            // the result is null when no page has a priority.
            return LikelyInputDocumentOrNull()?.SourceFile;
        }

        public IEnumerable<DocumentPage> OutputPages()
        {
            // Separator pages may not represent an actual content page included in the output.
            return Pages.Where(page => page.SeparatorType != DocumentSeparators.Discardable);
        }

        public IEnumerable<SourceFile> SourceDocumentsExcludingDiscardableSeparatorPages()
        {
            return OutputPages().Select(p => p.SourceDocument.SourceFile).Distinct();
        }

        public ScanSource EarliestScanSource()
        {
            // Null when no page has a scan source; otherwise it is the one with the earliest
            // CreatedInstant.
            return Pages.Select(page => page.ScanSource).Where(scan_source => scan_source is not null).OrderBy(scan_source => scan_source.CreatedInstant).FirstOrDefault();
        }

        public InputDocument LikelyInputDocumentOrNull()
        {
            // Ignores pages with priority None and orders by the priority's numeric value, lowest
            // first; ties go to the source file added earliest.
            var source = Pages.Where(page => page.OriginalDocumentPriority != OriginalDocumentPriority.None).OrderBy(page => (int)page.OriginalDocumentPriority).ThenBy(page => page.SourceDocument.SourceFile.DateAdded)
                              .Select(page => page.SourceDocument)
                              .FirstOrDefault();

            return source;
        }

        public bool IsSourcedExclusivelyFromSingleFile(Batch batch)
        {
            // Counts distinct files only from pages that aren't discardable separators. No files
            // gives false; one file needs only the exclusivity check; several files must share one
            // non-null parent and must each be exclusive.
            var source_files = SourceDocumentsExcludingDiscardableSeparatorPages().ToArray();

            if (source_files.Length == 1)
            {
                return IsSourceFileExclusivelyReferencedByDocumentInBatch(source_files.First(), batch);
            }

            return source_files.Length > 1
                   && AreSourceFilesChildrenOfSameParentFile(source_files)
                   && source_files.All(f => IsSourceFileExclusivelyReferencedByDocumentInBatch(f, batch));
        }

        /// <summary>
        /// Determines whether this specific document is the ONLY document in the batch referring to the source file.
        /// </summary>
        private bool IsSourceFileExclusivelyReferencedByDocumentInBatch(SourceFile source_file, Batch batch)
        {
            // Cannot modify source of archived documents.
            if (batch.CompletedDocuments?.Any(d => d.Document.SourceDocuments.Contains(source_file)) is true)
            {
                // Any completed document using the file rules it out.
                return false;
            }

            // Remaining documents in batch cannot reference the file either in order for the source to be exclusive to this document.
            return !batch.Documents.Except([this]).Any(d => d.SourceDocuments.Contains(source_file));
        }

        private static bool AreSourceFilesChildrenOfSameParentFile(IReadOnlyList<SourceFile> source_files)
        {
            // A file with no parent can't share a parent, so any one of them makes the result
            // false.
            if (source_files.Any(f => f.ParentSourceFile is null))
            {
                return false;
            }

            return source_files.Select(f => f.ParentSourceFile).Distinct().Count() == 1;
        }
    }
}
