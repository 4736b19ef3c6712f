/*
 * Refers to an input document's files by Guid: one source file, optional index and zone-exceptions
 * files, and companion files.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class InputDocumentReferenceStorageModel
{
	public Guid SourceFileGuid{ get; init; }
	public Guid? IndexFileGuid{ get; init; }
	public Guid? ZoneExceptionsFileGuid{ get; init; }
	public Guid[] CompanionFileGuids{ get; init; }
}
