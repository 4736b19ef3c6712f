/*
 * Serialisable output state for one document: its target, file mode, links to related files by
 * Guid, result and progress flags.
 */
using DocumentOutputTargets = PriraTor.Core.Jobs.Managers.DocumentOutputTargets;
using PriraTor.Core.Jobs.Output;
using PriraTor.Documents;

namespace PriraTor.Core.Documents.Serialisation;

public class DocumentOutputStateStorageModel
{
    public Guid Guid { get; init; }
    public DocumentOutputTargets Target { get; init; }
    public OutputFileMode FileMode { get; init; }
    /// <summary>
    /// The three nullable Guids stay null when no such document or file is referenced.
    /// </summary>
    public Guid? OriginalSourceDocumentGuid { get; init; }
    public Guid? SourceIndexFileGuid { get; init; }
    public Guid? ZoneExceptionsFileGuid { get; init; }
    public bool ReportDocumentReferencesCompleted { get; init; }
    public bool OutputCompleted { get; init; }
    public OutputManagerResultStorageModel OutputResult { get; init; }
    /// <summary>
    /// Unlike the other members, which default to zero, false or null, the file number defaults to
    /// 1 when not set.
    /// </summary>
    public int KfiOutputFileNumber { get; init; } = 1;
    public bool Completed { get; init; }
    public bool DiscardDocument { get; init; }
}
