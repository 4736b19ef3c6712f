/*
 * One point in a batch's undo history: its documents, deleted pages, the viewed page index, a
 * description and the time it was taken.
 */
using NodaTime;

namespace PriraTor.Core.Documents
{
    public class BatchSnapshot
    {
        public int Revision { get; set; }

        public List<BatchDocument> Documents { get; set; } = [];

        public string Description { get; set; } = string.Empty;

        public Instant DateTaken { get; set; }

        public List<DeletedDocumentPage> DeletedPages { get; set; } = [];

        public int ViewedPageIndex { get; set; }

        /// <summary>
        /// Pages follow document order, and each document's pages keep their own order.
        /// </summary>
        public IEnumerable<DocumentPage> Pages() => Documents.SelectMany(document => document.Pages);

        public int PageCount() => Documents.Sum(document => document.Pages.Count);

        public IEnumerable<SourceFile> SourceDocumentsInUse() => Documents.SelectMany(document => document.AllSourceDocuments).Distinct();

        public IEnumerable<SourceFile> SourceCompanionFilesInUse() => Documents.SelectMany(document => document.CompanionFiles ?? []).Distinct();

        public BatchSnapshot Clone()
        {
            // Documents are cloned deeply, but the deleted pages list only gets a new list object
            // whose entries are shared with the original.
            var clone = MemberwiseClone() as BatchSnapshot;

            clone.Documents = Documents.Select(document => document.Clone()).ToList();
            clone.DeletedPages = DeletedPages.ToList();

            return clone;
        }

        public static BatchSnapshot CreateNew(int revision)
        {
            // Starts with no documents or deleted pages, stamped with the current time.
            return new BatchSnapshot
            {
                Revision = revision,
                DateTaken = SystemClock.Instance.GetCurrentInstant()
            };
        }
    }
}
