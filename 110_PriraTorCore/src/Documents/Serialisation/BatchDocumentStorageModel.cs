/*
 * Serialisable form of one document in a batch: identity and revision, identifiers, two barcode
 * summaries, extended properties, output type and its pages.
 */
using PriraTor.Core.Jobs.Output;
using PriraTor.Documents;

namespace PriraTor.Core.Documents.Serialisation;

public class BatchDocumentStorageModel
{
    public Guid Guid { get; init; }
    public int Revision { get; init; }
    public DocumentIdentifiersStorageModel Id { get; init; }
    public DocumentBarcodeSummaryStorageModel Barcode1Summary { get; init; }
    public DocumentBarcodeSummaryStorageModel Barcode2Summary { get; init; }
    public JobDocumentExtendedPropertiesStorageModel JobDocumentExtendedProperties { get; init; }
    public RouteDocumentExtendedPropertiesStorageModel RouteDocumentExtendedProperties { get; init; }
    /// <summary>
    /// Only Pages is required; every other member keeps its default (null, zero or empty Guid) when
    /// not set.
    /// </summary>
    public required DocumentPageStorageModel[] Pages { get; init; }
    public OutputDocumentTypes OutputDocumentType { get; init; }
}
