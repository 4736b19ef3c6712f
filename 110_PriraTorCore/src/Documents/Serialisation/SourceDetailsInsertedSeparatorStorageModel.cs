/*
 * Holds source details for an inserted separator: only its source location.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class SourceDetailsInsertedSeparatorStorageModel
{
	public required string SourceLocation{ get; init; }
}
