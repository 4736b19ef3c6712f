/*
 * Holds source details for an extracted file: its name and source location.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class SourceDetailsExtractedStorageModel
{
	public required string Name{ get; init; }
	public required string SourceLocation{ get; init; }
}
