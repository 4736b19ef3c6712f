/*
 * Identifies a job by a required Uid and Name, both strings.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class JobContextStorageModel
{
	public required string Uid{ get; init; }
	public required string Name{ get; init; }
}
