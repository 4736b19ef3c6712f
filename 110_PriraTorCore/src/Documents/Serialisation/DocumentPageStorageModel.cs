/*
 * Serialisable form of one document page: identity and revision, source document and page
 * reference, alternate renders, scan details, separator types, recognition results, applied
 * enhancements and annotation data.
 */
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents.Serialisation;

public class DocumentPageStorageModel
{
    public required Guid Guid { get; init; }
    public required int Revision { get; init; }
    public required InputDocumentReferenceStorageModel SourceDocument { get; init; }
    public required FilePageReference PageReference { get; init; }
    public required FilePageReference[] AlternateRenders { get; init; }
    public required ScannedPageInfoStorageModel ScannedPageInfo { get; init; }
    /// <summary>
    /// Nullable, so a page with no scan source stores null rather than an index.
    /// </summary>
    public required int? ScanSourceIndex { get; init; }
    public required int SourcePageNumber { get; init; }
    public required DocumentSeparators SeparatorType { get; init; }
    public required PageRecognitionResultsStorageModel RecognitionResults { get; init; }
    public required EnhancementResultStorageModel[] AppliedEnhancements { get; init; }
    public required AnnotationSources AnnotationSource { get; init; }
    public required OriginalDocumentPriority OriginalDocumentPriority { get; init; }
    /// <summary>
    /// Annotations are kept as a raw byte array.
    /// </summary>
    public required byte[] AnnotationData { get; init; }
    /// <summary>
    /// Auto and current separator types are stored separately, so each survives a save and reload.
    /// </summary>
    public required DocumentSeparators AutoSeparatorType { get; init; }
    public required bool RedactionsApplied { get; init; }
}
