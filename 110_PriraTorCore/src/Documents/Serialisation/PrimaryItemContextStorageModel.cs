/*
 * Holds the top-level stored context for one item: a required history record and batch context,
 * plus optional job, route and import folder contexts.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class PrimaryItemContextStorageModel
{
	public required BatchSerialisationRecordStorageModel HistoryRecord{ get; init; }
	/// <summary>
	/// RouteContextStorageModelSerialiser never sets this, so it stays null for route items.
	/// </summary>
	public JobContextStorageModel JobContext{ get; init; }
	public RouteContextStorageModel RouteContext{ get; init; }
	public required BatchContextStorageModel BatchContext{ get; init; }
	public ImportFolderContextStorageModel ImportFolderContext{ get; init; }
}
