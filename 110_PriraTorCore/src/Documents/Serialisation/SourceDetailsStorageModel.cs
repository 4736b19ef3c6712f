/*
 * Holds one slot per kind of source detail: file system, extracted, integration, scan and inserted
 * separator. None of the slots is required, so unset slots stay null.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class SourceDetailsStorageModel
{
	public SourceDetailsFileSystemStorageModel SourceDetailsFileSystem{ get; init; }
	        public SourceDetailsExtractedStorageModel SourceDetailsExtracted{ get; init; }
	public SourceDetailsIntegrationStorageModel SourceDetailsIntegration{ get; init; }
	public SourceDetailsScanStorageModel SourceDetailsScan{ get; init; }
	public SourceDetailsInsertedSeparatorStorageModel SourceDetailsInsertedSeparator{ get; init; }
}
