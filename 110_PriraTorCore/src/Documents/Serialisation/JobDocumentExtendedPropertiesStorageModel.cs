/*
 * Stores document-level job state: validation and profiling flags plus an array of output states.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class JobDocumentExtendedPropertiesStorageModel
{
	public bool Validated{ get; init; }
	public DocumentOutputStateStorageModel[] OutputStates{ get; init; }
	public bool ProfilingStarted{ get; init; }
}
