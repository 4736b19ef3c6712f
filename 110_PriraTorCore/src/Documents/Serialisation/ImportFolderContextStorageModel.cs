/*
 * Holds a base folder, the selected folder and a count of imported batches, all required.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class ImportFolderContextStorageModel
{
	public required string BaseFolder{ get; init; }
	public required string SelectedFolder{ get; init; }
	public required int ImportedBatchCount{ get; init; }
}
