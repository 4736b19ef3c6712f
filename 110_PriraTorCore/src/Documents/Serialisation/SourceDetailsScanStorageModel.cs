/*
 * Holds source details for a scanned file: only its source location.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class SourceDetailsScanStorageModel
{
	public required string SourceLocation{ get; init; }
}
