/*
 * Holds source details for an integration file: the integration name and document references,
 * which may be null, plus a required original file name and source location.
 */
using PriraTor.Core.Abstractions.Integrations;

namespace PriraTor.Core.Documents.Serialisation;

public class SourceDetailsIntegrationStorageModel
{
	public string IntegrationName{ get; init; }
	public IntegrationDocumentReference[] DocumentReferences{ get; init; }
	public required string OriginalFileName{ get; init; }
	public required string SourceLocation{ get; init; }
}
