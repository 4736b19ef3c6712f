/*
 * Describes one file a batch draws on, with where it came from, where it is now, its size and
 * date, and an optional link to the file it was created from.
 */
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using NodaTime;

namespace PriraTor.Core.Documents;

public class SourceFile : ISourceFile
{
    public Guid Guid { get; set; }
    public Instant DateAdded { get; set; }
    public required ISourceDetails SourceDetails { get; init; }
    public string CurrentLocation { get; set; }
    public FileSources Source { get; set; }
    public long? FileSize { get; set; }
    public DateTime? CreatedDate { get; set; }

    public SourceFile CreatedFrom { get; set; }

    /// <summary>
    /// Walks CreatedFrom to the end of the chain: if A was created from B and B from C, A's parent
    /// is C. A file with no CreatedFrom is its own parent. The chain must not loop, or the
    /// recursion never ends.
    /// </summary>
    public SourceFile ParentSourceFile
    {
        get
        {
            if (CreatedFrom != null)
            {
                return CreatedFrom.ParentSourceFile;
            }
            return this;
        }
    }

    public BasicDocumentMetaData MetaData { get; set; }

    /// <summary>
    /// Each call gets a fresh Guid and the current NodaTime instant; CurrentLocation starts as the
    /// details' SourceLocation, or null when the details are null.
    /// </summary>
    public static SourceFile CreateNew(ISourceDetails source_details, FileSources source, long? file_size, DateTime? created_datetime, SourceFile created_from = null)
    {
        var result = new SourceFile
        {
            Guid = Guid.NewGuid(),
            DateAdded = SystemClock.Instance.GetCurrentInstant(),
            SourceDetails = source_details,
            CurrentLocation = source_details?.SourceLocation,
            Source = source,
            CreatedFrom = created_from,
            FileSize = file_size,
            CreatedDate = created_datetime
        };
        return result;
    }

    /// <summary>
    /// Either condition alone is enough: a file whose source is Integration, or one with
    /// integration details, can be released.
    /// </summary>
    public bool CanRelease()
    {
        return Source == FileSources.Integration || SourceDetails is SourceDetailsIntegration;
    }
}
