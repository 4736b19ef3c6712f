/*
 * Holds source details for a file-system file: only its original location.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class SourceDetailsFileSystemStorageModel
{
	public required string OriginalLocation{ get; init; }
}
