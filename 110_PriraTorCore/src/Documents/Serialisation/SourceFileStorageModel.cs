/*
 * Stores one source file: its Guid, date added as a string, source details, current location,
 * source kind, size, creation date, metadata, and the Guid of the source file it was created from,
 * if any.
 */
using PriraTor.Documents;

namespace PriraTor.Core.Documents.Serialisation;

public class SourceFileStorageModel
{
	public Guid Guid{ get; init; }
	public required string DateAdded{ get; init; }
	public required SourceDetailsStorageModel SourceDetails{ get; init; }
	public string CurrentLocation{ get; init; }
	public FileSources Source{ get; init; }
	public long? FileSize{ get; init; }
	public DateTime? CreatedDate{ get; init; }
	public BasicDocumentMetaData MetaData{ get; init; }
	public Guid? CreatedFromSourceFileGuid{ get; init; }
}
